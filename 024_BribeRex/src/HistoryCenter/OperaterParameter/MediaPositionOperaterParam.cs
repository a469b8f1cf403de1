/*
 * Records a media element's name, its relative position and an added flag in one string, and
 * rebuilds those three properties from it.
 */
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 媒体文件位置记录（调整音量，关闭弹窗和弹窗层叠顺序的历史记录）
    /// </summary>
    public class MediaPositionOperaterParam : OperaterParamBase
    {
        public string MediaName
        {
            get;
            set;
        }

        public double Location
        {
            get;
            set;
        }

        /// <summary>
        /// layer中移动弹窗 当前是否能移动 移动音视频
        /// </summary>
        public bool IsAdd
        {
            get;
            set;
        }
       
        
        public override bool CheckHasChanged()
        {
            return true;
        }

        //MediaPositionParam
        public override void ConvertToHistoryInfo()
        {
            //参数类型为 视屏文件名字+!0%o#!+相对时间进度条的比例+ ！0%o#！+bool型（视屏文件网页是否为新增）
            //3个参数是连续的且有顺序
            OldAttribute = MediaName + SP + Location.ToString("f8") + SP + IsAdd;
            // The new string is built from the same values as the old one, so Parse reads only
            // OldAttribute. "f8" keeps eight decimals, so 0.25 becomes 0.25000000.
            NewAttribute = MediaName + SP + Location.ToString("f8") + SP + IsAdd;
        }
        public override void Parse()
        {
            string[] arr = OldAttribute.SplitArray();
            MediaName = arr[0];
            Location = double.Parse(arr[1]);
            IsAdd = bool.Parse(arr[2]);
        }
    }
}
