using System.Collections.Generic;

namespace TalmeRen.Entity.AppData
{
    /// <summary>
    /// 检测应用返回结果
    /// </summary>
    public class SWCheckAppResult
    {
        /// <summary>
        /// 是否取消打开下载控件的程序
        /// </summary>
        public bool IsCancel { get; set; }

        /// <summary>
        /// 程序列表
        /// </summary>
        public List<ApplicationData> AppDatas { get; set; }
    }
}
