/*
 * A leaf holding SVG text that passes through Escaper.XmlFilter once at construction; Text and
 * ToString return the filtered value.
 */
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Model
{
    public class SvgModel : BaseModel
    {
        public string Text
        {
            get { return _text; }
        }
        private readonly string _text;

        public SvgModel(string text)
        {
            _text = Escaper.XmlFilter(text);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
