/*
 * Records a table theme change as five brushes per side: the border, the header background, the
 * single-row and double-row backgrounds, and the header foreground. ConvertToHistoryInfo writes
 * each brush's text joined by SP, with empty text for a null brush. Parse turns each part back
 * into a SolidColorBrush or null through ParseBrushFromRGBA, in the same order.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System.Windows.Media;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    public class TableThemeOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// Each pair is compared by reference in CheckHasChanged, and Parse replaces the brushes
        /// with new SolidColorBrush objects.
        /// </summary>
        public Brush OldTableBorderBrush;
        public Brush NewTableBorderBrush;
        public Brush OldHeaderBackground;
        public Brush NewHeaderBackground;
        public Brush OldSingleRowBackground;
        public Brush NewSingleRowBackground;
        public Brush OldDoubleRowBackground;
        public Brush NewDoubleRowBackground;
        public Brush OldHeaderForeground;
        public Brush NewHeaderForeground;

        public TableThemeOperaterParam()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableThemeChanged;
        }

        public override bool CheckHasChanged()
        {
            // References are compared, so assigning the same brush object again is no change,
            // while a new brush of an equal color is one.
            return OldTableBorderBrush != NewTableBorderBrush ||
                   OldHeaderBackground != NewHeaderBackground ||
                   OldHeaderForeground != NewHeaderForeground ||
                   OldSingleRowBackground != NewSingleRowBackground ||
                   OldDoubleRowBackground != NewDoubleRowBackground;
        }

        public override void Parse()
        {
            try
            {
                // The parts must follow the written order: border, header background, single-row,
                // double-row and header foreground.
                string[] oldStrArray = OldAttribute.SplitArray();
                OldTableBorderBrush = ParseBrushFromRGBA(oldStrArray[0]);
                OldHeaderBackground = ParseBrushFromRGBA(oldStrArray[1]);
                OldSingleRowBackground = ParseBrushFromRGBA(oldStrArray[2]);
                OldDoubleRowBackground = ParseBrushFromRGBA(oldStrArray[3]);
                OldHeaderForeground = ParseBrushFromRGBA(oldStrArray[4]);
                string[] newStrArray = NewAttribute.SplitArray();
                NewTableBorderBrush = ParseBrushFromRGBA(newStrArray[0]);
                NewHeaderBackground = ParseBrushFromRGBA(newStrArray[1]);
                NewSingleRowBackground = ParseBrushFromRGBA(newStrArray[2]);
                NewDoubleRowBackground = ParseBrushFromRGBA(newStrArray[3]);
                NewHeaderForeground = ParseBrushFromRGBA(newStrArray[4]);
            }
            catch (System.Exception ex)
            {
                // A failing part shows an error, and the brushes parsed before it stay set.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        public override void ConvertToHistoryInfo()
        {
            base.Parse();
            // A null brush adds empty text through the ?. operator, and ParseBrushFromRGBA turns
            // that empty text back into null.
            OldAttribute = OldTableBorderBrush?.ToString() + SP + OldHeaderBackground?.ToString() + SP +
                           OldSingleRowBackground?.ToString() + SP + OldDoubleRowBackground?.ToString() +
                           SP + OldHeaderForeground?.ToString();
            NewAttribute = NewTableBorderBrush?.ToString() + SP + NewHeaderBackground?.ToString() + SP +
                           NewSingleRowBackground?.ToString() + SP + NewDoubleRowBackground?.ToString() +
                           SP + NewHeaderForeground?.ToString();
        }

        private SolidColorBrush ParseBrushFromRGBA(string rgba)
        {
            // The text must be empty, for a brush that was null when saved, or a color string that
            // ColorConverter accepts, such as the text form of a SolidColorBrush.
            if (string.IsNullOrEmpty(rgba))
            {
                return null;
            }
            // The cast unboxes the Color that ColorConverter returns; an unrecognized text throws,
            // and Parse catches the exception.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(rgba));
        }
    }
}
