using System;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// Records a music element's name, position and path before and after a change.
    /// </summary>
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
            // Uses its own separator rather than SP; a name containing it would shift the fields
            // when read back.
            this.OldAttribute = this.oldName + "!&#" + this.oldLocation + "!&#" + this.oldPath;
            this.NewAttribute = this.newName + "!&#" + this.newLocation + "!&#" + this.newPath;
        }

        /// <summary>
        /// 解析
        /// </summary>
        public override void Parse()
        {
            // Path is taken from the third field only, so a path containing the separator loses
            // its remainder; fewer than three fields throws and is not caught.
            string[] arr = this.OldAttribute.Split(new string[] { "!&#" }, StringSplitOptions.None);
            this.oldName = arr[0];
            this.oldLocation = arr[1].ToInt32();
            this.oldPath = arr[2];

            string[] arr1 = this.NewAttribute.Split(new string[] { "!&#" }, StringSplitOptions.None);
            this.newName = arr1[0];
            this.newLocation = arr1[1].ToInt32();
            this.newPath = arr1[2];
        }
    }
}
