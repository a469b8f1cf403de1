/*
 * A text leaf whose string passes through Escaper.XmlFilter once at construction; Text and
 * ToString both return the filtered value.
 */
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Model
{
    public class StringModel : BaseModel
    {
        public string Text
        {
            get { return _text; }
        }
        private readonly string _text;

        public StringModel(string text)
        {
            _text = Escaper.XmlFilter(text);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
