/*
 * Symbols whose caret anchors can be removed, reinserted among children, or flagged.
 */
using System.Collections.Generic;

namespace TalmeRen.FormulaEditor.Interface {
  public interface ICaretAnchor : ISymbol {
    List<ISymbol> RemoveCaretAnchor();

    void InsertCaretAnchor(List<ISymbol> sons);

    bool IsNeedRemove();
  }
}
