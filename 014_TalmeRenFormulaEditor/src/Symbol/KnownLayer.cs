/*
 * Named layers Math, Selection and Caret, numbered zero to two.
 */
namespace TalmeRen.FormulaEditor.Symbol {
  public enum KnownLayer : int {
    Math,
    Selection,
    Caret
  }
}
