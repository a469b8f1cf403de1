using Brasator.Controls.OptionEditor;

namespace Brasator.Controls.FillInBlanksEditor
{
    /// <summary>
    /// The water-mark box's remove popup follows the same rule as the removable box's.
    /// </summary>
    public class UcWaterMarkTextBoxMultiConverter : UcRemovableTextBoxMultiConverter
    {
    }
}
