/*
 * Tree node with father link, child contents and caret anchor lookup.
 */
using System.Collections.Generic;

namespace TalmeRen.FormulaEditor.Interface {
  public interface ISymbol {
    ISymbol Father { get; set; }

    List<ISymbol> Contents { get; set; }

    List<ISymbol> GetCaretAnchors();
  }
}
