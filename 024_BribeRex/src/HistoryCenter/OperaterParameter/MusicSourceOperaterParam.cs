/*
 * Records a music source change: the old and new name, position and path. Each side is joined with
 * its own "!&#" separator rather than SP, and Parse splits it back.
 */
using System;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class MusicSourceOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// 旧位置
        /// </summary>
        public int oldLocation = 0;

        /// <summary>
        /// 新位置
        /// </summary>
        public int newLocation = 0;

        /// <summary>
        /// 旧路径
        /// </summary>
        public string oldPath = string.Empty;

        /// <summary>
        /// 旧名称
        /// </summary>
        public string oldName = string.Empty;

        /// <summary>
        /// 新路径
        /// </summary>
        public string newPath = string.Empty;

        /// <summary>
        /// 新名称
        /// </summary>
        public string newName = string.Empty;


        public override bool CheckHasChanged()
        {
            return true;
        }

        /// <summary>
        /// 转换成历史数据
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            // For example, name "song", location 2 and path "a.mp3" give "song!&#2!&#a.mp3". Name
            // and path must not contain the separator, because Parse reads the fields by position.
            this.OldAttribute = this.oldName + "!&#" + this.oldLocation + "!&#" + this.oldPath;
            this.NewAttribute = this.newName + "!&#" + this.newLocation + "!&#" + this.newPath;
        }

        /// <summary>
        /// 解析
        /// </summary>
        public override void Parse()
        {
            // StringSplitOptions.None keeps empty entries, so an empty name still sits at index 0
            // and the location stays at index 1.
            string[] oldAttr = this.OldAttribute.Split(new string[] { "!&#" }, StringSplitOptions.None);
            this.oldName = oldAttr[0];
            this.oldLocation = oldAttr[1].ToInt32();
            this.oldPath = oldAttr[2];

            string[] newAttr = this.NewAttribute.Split(new string[] { "!&#" }, StringSplitOptions.None);
            this.newName = newAttr[0];
            this.newLocation = newAttr[1].ToInt32();
            this.newPath = newAttr[2];
        }
    }
}
