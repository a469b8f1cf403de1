/*
 * Records a vertical text layout change on a text item: the document, item width and height,
 * character spacing, line spacing and right-to-left flag, before and after. ConvertToHistoryInfo
 * joins the six values per side with SP, and Parse reads them back by the same positions, so the
 * two methods must keep one order. Sizes and spacings are compared with Equal using 1 as its last
 * argument; the document and flag are compared directly.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Text
{
    /// <summary>
    /// 竖排文字历史参数
    /// </summary>
    public class VerticalTextItemOprParam : OperaterParamBase
    {
        /// <summary>
        /// 旧的文档
        /// </summary>
        public string OldDocument { get; set; }

        /// <summary>
        /// 旧的宽度
        /// </summary>
        public double OldItemWidth { get; set; }
        /// <summary>
        /// 旧的高度
        /// </summary>
        public double OldItemHeight { get; set; }

        /// <summary>
        /// 旧的字间距
        /// </summary>
        public double OldCharSpace { get; set; }

        /// <summary>
        /// 旧的行间距
        /// </summary>
        public double OldLineSpace { get; set; }

        /// <summary>
        /// 新的文档
        /// </summary>
        public string NewDocument { get; set; }

        /// <summary>
        /// 新的宽度
        /// </summary>
        public double NewItemWidth { get; set; }
        /// <summary>
        /// 新的高度
        /// </summary>
        public double NewItemHeight { get; set; }

        /// <summary>
        /// 新的字间距
        /// </summary>
        public double NewCharSpace { get; set; }

        /// <summary>
        /// 新的行间距
        /// </summary>
        public double NewLineSpace { get; set; }

        /// <summary>
        /// 旧的从右至左排列 true 是 false 不是
        /// </summary>
        public bool OldIsRightToLeft { get; set; }

        /// <summary>
        /// 新的从右至左排列 true 是 false 不是
        /// </summary>
        public bool NewIsRightToLeft { get; set; }


        public VerticalTextItemOprParam()
        {
            Action = SWOperationAction.VerticalTextLayoutTypeChange;
        }

        public override bool CheckHasChanged()
        {
            // A change in any one of the six values, such as only flipping right-to-left, produces
            // an entry.
            return !OldItemWidth.Equal(NewItemWidth, 1) || !OldItemHeight.Equal(NewItemHeight, 1)
                 || OldDocument != NewDocument || OldIsRightToLeft != NewIsRightToLeft
                 || !OldCharSpace.Equal(NewCharSpace, 1) || !OldLineSpace.Equal(NewLineSpace, 1);
        }

        public override void ConvertToHistoryInfo()
        {
            // Order: 0 document, 1 width, 2 height, 3 character spacing, 4 line spacing, 5
            // right-to-left flag; for example D, 200, 400, 2, 6, True.
            OldAttribute = OldDocument + SP + OldItemWidth + SP + OldItemHeight + SP + OldCharSpace + SP + OldLineSpace + SP + OldIsRightToLeft;

            NewAttribute = NewDocument + SP + NewItemWidth + SP + NewItemHeight + SP + NewCharSpace + SP + NewLineSpace + SP + NewIsRightToLeft;

        }

        public override void Parse()
        {
            // No empty check is made, so both strings must hold all six fields. The old side is
            // parsed fully before the new one.
            var oldAttr = OldAttribute.SplitArray();
            OldDocument = oldAttr[0];
            OldItemWidth = oldAttr[1].ToDouble();
            OldItemHeight = oldAttr[2].ToDouble();
            OldCharSpace = oldAttr[3].ToDouble();
            OldLineSpace = oldAttr[4].ToDouble();
            // The flag was written in bool's string form and is read back with ToBool.
            OldIsRightToLeft = oldAttr[5].ToBool();

            var newAttr = NewAttribute.SplitArray();
            NewDocument = newAttr[0];
            NewItemWidth = newAttr[1].ToDouble();
            NewItemHeight = newAttr[2].ToDouble();
            NewCharSpace = newAttr[3].ToDouble();
            NewLineSpace = newAttr[4].ToDouble();
            NewIsRightToLeft = newAttr[5].ToBool();
        }
    }
}
