/*
 * A text leaf whose string passes through Escaper.XmlFilter once at construction; Text and
 * ToString return the filtered value.
 */
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Model
{
    public class UnicodeModel : BaseModel
    {
        public string Text
        {
            get { return _text; }
        }
        private readonly string _text;

        public UnicodeModel(string text)
        {
            _text = Escaper.XmlFilter(text);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
