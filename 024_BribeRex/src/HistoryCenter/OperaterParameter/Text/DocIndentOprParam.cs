/*
 * Records a document indent change on a text item as the serialized document plus the item width
 * and height, before and after. ConvertToHistoryInfo joins document, width and height with SP. For
 * each non-empty side, Parse reads element 0 as the document and elements 1 and 2 as doubles.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Text
{
    /// <summary>
    /// 文档缩进历史参数
    /// </summary>
    public class DocIndentOprParam : OperaterParamBase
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

        public DocIndentOprParam()
        {
            Action = SWOperationAction.DocIndent;
        }


        /// <summary>
        /// 属性是否发生变化
        /// </summary>
        /// <returns></returns>
        public override bool CheckHasChanged()
        {
            // A change in the document text, or a width or height that is not Equal with 1 as its
            // last argument, triggers an entry. Identical strings and sizes do not.
            return OldDocument != NewDocument || !OldWidth.Equal(NewWidth, 1) || !OldHeight.Equal(NewHeight, 1);
        }

        /// <summary>
        /// 转换为历史信息
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            // Order is document, width, height, for example D, 200, 80; Parse relies on these
            // positions.
            NewAttribute = NewDocument + SP + NewWidth + SP + NewHeight;
            OldAttribute = OldDocument + SP + OldWidth + SP + OldHeight;
        }
        /// <summary>
        /// 解析信息
        /// </summary>
        public override void Parse()
        {
            // Each side is parsed only when its string is non-empty, leaving the other side's
            // values untouched.
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var array = NewAttribute.SplitArray();

                NewDocument = array[0];
                NewWidth = array[1].ToDouble();
                NewHeight = array[2].ToDouble();
            }

            if (!string.IsNullOrEmpty(OldAttribute))
            {
                var array = OldAttribute.SplitArray();

                OldDocument = array[0];
                OldWidth = array[1].ToDouble();
                OldHeight = array[2].ToDouble();
            }
        }
    }
}
