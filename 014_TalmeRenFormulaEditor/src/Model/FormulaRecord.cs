/*
 * Groups a formula element, a cursor location number and a position record; the element is created
 * up front, while the position starts null.
 */
namespace TalmeRen.FormulaEditor.Model
{
    /// <summary>
    /// 描述公式
    /// </summary>
    public class FormulaRecord
    {
        public FormulaRecord()
        {
            this.element = new FormulaElement();
        }

        public FormulaElement element { get; set; }
        public int cusorLocation { get; set; }
        public PositionRecord position { get; set; }
    }
}
