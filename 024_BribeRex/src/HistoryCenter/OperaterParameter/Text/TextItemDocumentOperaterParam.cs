/*
 * Records an edit to a text item's document together with its width, height and vertical content
 * alignment. ConvertToHistoryInfo writes four SP-joined fields per side in that order. Parse reads
 * the same positions back, turning the alignment name into a VerticalAlignment with StringToEnum.
 * Parse has no empty-string check, so both attributes must be filled first.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter.Text
{
    /// <summary>
    /// 文字文档改变历史参数
    /// </summary>
    public class TextItemDocumentOperaterParam : OperaterParamBase
    {

        /// <summary>
        /// 旧的文档
        /// </summary>
        public string OldDocument { get; set; }

        /// <summary>
        /// 旧的宽度
        /// </summary>
        public double OldWidth { get; set; }

        /// <summary>
        /// 旧的高度
        /// </summary>
        public double OldHeight { get; set; }

        /// <summary>
        /// 新的文档
        /// </summary>
        public string NewDocument { get; set; }

        /// <summary>
        /// 新的宽度
        /// </summary>
        public double NewWidth { get; set; }

        /// <summary>
        /// 新的高度
        /// </summary>
        public double NewHeight { get; set; }

        /// <summary>
        /// 旧的垂直对齐方式
        /// </summary>
        public VerticalAlignment OldVerticalContentAlign { get; set; }

        /// <summary>
        /// 新的垂直对齐方式
        /// </summary>
        public VerticalAlignment NewVerticalContentAlign { get; set; }



        public TextItemDocumentOperaterParam()
        {
            Action = SWOperationAction.TextArticalChange;
        }


        /// <summary>
        /// 检查是否发生改变
        /// </summary>
        /// <returns></returns>
        public override bool CheckHasChanged()
        {
            // Any one of the four differing is enough. Sizes are compared with Equal using 1 as
            // its last argument; the text and alignment are compared directly.
            return OldDocument != NewDocument || !OldWidth.Equal(NewWidth, 1) || !OldHeight.Equal(NewHeight, 1) || OldVerticalContentAlign != NewVerticalContentAlign;
        }

        /// <summary>
        /// 转换为历史信息
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            // For example, document D, width 300, height 120 and Center become D, 300, 120 and
            // Center joined by SP.
            OldAttribute = OldDocument + SP + OldWidth + SP + OldHeight + SP + OldVerticalContentAlign;
            NewAttribute = NewDocument + SP + NewWidth + SP + NewHeight + SP + NewVerticalContentAlign;
        }

        /// <summary>
        /// 解析属性至具体类
        /// </summary>
        public override void Parse()
        {
            var oldAttr = OldAttribute.SplitArray();
            OldDocument = oldAttr[0];
            OldWidth = oldAttr[1].ToDouble();
            OldHeight = oldAttr[2].ToDouble();
            OldVerticalContentAlign = oldAttr[3].StringToEnum<VerticalAlignment>();

            // The new side is read only after the old one succeeds; a failure in the old string
            // throws before any new value is set.
            var newAttr = NewAttribute.SplitArray();
            NewDocument = newAttr[0];
            NewWidth = newAttr[1].ToDouble();
            NewHeight = newAttr[2].ToDouble();
            NewVerticalContentAlign = newAttr[3].StringToEnum<VerticalAlignment>();
        }
    }
}
