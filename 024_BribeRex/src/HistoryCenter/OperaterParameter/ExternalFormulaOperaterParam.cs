/*
 * Holds an external formula's content, brush, width and height before and after an edit. Each side
 * becomes one SP-joined string of four fields in the order content, color, width, height. Parse
 * splits each string and reads the fields back in that same order.
 */
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Media;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 外部公式操作参数
    /// </summary>
    public class ExternalFormulaOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// Public fields that callers set directly before calling ConvertToHistoryInfo.
        /// </summary>
        public string oldContent;
        public string newContent;
        public Brush oldColor;
        public Brush newColor;
        public double oldWidth;
        public double newWidth;
        public double oldHeight;
        public double newHeight;

        public ExternalFormulaOperaterParam()
        {
            Action = TalmeRen.Enumerates.SWOperationAction.ExternalFormula;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // A solid brush writes out as its color text, such as #FFFF0000, which BrushConverter
            // reads back in Parse. Width and height use double.ToString, which follows the current
            // culture.
            OldAttribute = oldContent + SP + oldColor + SP + oldWidth + SP + oldHeight;
            NewAttribute = newContent + SP + newColor + SP + newWidth + SP + newHeight;
        }

        /// <summary>
        /// If any field fails to convert, an error box is shown and the fields after it keep their
        /// earlier values.
        /// </summary>
        public override void Parse()
        {
            try
            {
                var oldAttr = OldAttribute.SplitArray();
                oldContent = oldAttr[0];
                oldColor = (Brush)new BrushConverter().ConvertFromString(oldAttr[1]);
                oldWidth = oldAttr[2].ToDouble();
                oldHeight = oldAttr[3].ToDouble();

                var newAttr = NewAttribute.SplitArray();
                newContent = newAttr[0];
                newColor = (Brush)new BrushConverter().ConvertFromString(newAttr[1]);
                newWidth = newAttr[2].ToDouble();
                newHeight = newAttr[3].ToDouble();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}
