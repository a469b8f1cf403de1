/*
 * Records a change to a text item's vertical content alignment. Each side stores the
 * VerticalAlignment name followed by SP, and Parse turns element 0 back into the enum with
 * StringToEnum.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter.Text
{
    /// <summary>
    /// 文档垂直对齐方式改变历史参数
    /// </summary>
    public class ContentVerticalAlignOperaterParam : OperaterParamBase
    {

        /// <summary>
        /// 旧的垂直对齐方式
        /// </summary>
        public VerticalAlignment OldContentVerticalAlignment { get; set; }

        /// <summary>
        /// 新的垂直对齐方式
        /// </summary>
        public VerticalAlignment NewContentVerticalAlignment { get; set; }


        public ContentVerticalAlignOperaterParam()
        {
            Action = SWOperationAction.ContentVerticalAlignChange;
        }


        public override bool CheckHasChanged()
        {
            // The same alignment on both sides, such as Top and Top, means no entry.
            return OldContentVerticalAlignment != NewContentVerticalAlignment;
        }

        public override void ConvertToHistoryInfo()
        {
            NewAttribute = NewContentVerticalAlignment + SP;
            OldAttribute = OldContentVerticalAlignment + SP;
        }

        public override void Parse()
        {
            // OldAttribute is read only inside this check, so an empty NewAttribute leaves both
            // alignments as they were.
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var newAttr = NewAttribute.SplitArray();
                NewContentVerticalAlignment = newAttr[0].StringToEnum<VerticalAlignment>();

                var oldAttr = OldAttribute.SplitArray();
                OldContentVerticalAlignment = oldAttr[0].StringToEnum<VerticalAlignment>();
            }
        }
    }
}
