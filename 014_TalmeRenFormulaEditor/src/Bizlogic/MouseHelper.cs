/*
 * Turns left clicks on the container into caret placement: the hit symbol and which half of it was
 * clicked give the caret index, and its enclosing symbol gives the row. The other handlers only
 * set an I-beam cursor or mark move and release events handled.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TalmeRen.FormulaEditor.Symbol;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Bizlogic {
  public class MouseHelper {
    FormulaEditorContainer editorContainer;

    public MouseHelper(FormulaEditorContainer container) {
      if (container == null) {
        throw new ArgumentNullException();
      }

      this.editorContainer = container;
      this.editorContainer.QueryCursor += editorContainer_QueryCursor;
      this.editorContainer.MouseLeftButtonDown += editorContainer_MouseLeftButtonDown;
      this.editorContainer.MouseMove += editorContainer_MouseMove;
      this.editorContainer.MouseLeftButtonUp += editorContainer_MouseLeftButtonUp;
    }

    void editorContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      // The event is marked handled even when no symbol is hit, so a click on empty space still
      // stops here.
      if (!e.Handled) {
        e.Handled = true;

        Point position = e.GetPosition(this.editorContainer);
        BaseSymbol symbol = this.editorContainer.FormulaView.GetMathBaseAt(position);

        // The index is looked up in the father's contents, so a hit symbol with no father is
        // ignored.
        if (symbol != null && symbol.Father != null) {
          // For Location.X 10 and Width 20, middle is 20; a click at X 15 is left of it.
          double middle = (symbol.Location.X + symbol.Location.X + symbol.Width) / 2;

          bool isLeft = middle > position.X ? true : false;
          if (symbol is InsertSymbol) {
            // By the index rule below, -1 puts the caret before the first item.
            this.editorContainer.FormulaCursor.Position.CurrentIndex = -1;
            this.editorContainer.FormulaCursor.Position.CurrentMathRow = FormulaHelper.GetBaseModel(symbol, editorContainer);
          } else {
            BaseSymbol father = symbol.Father;
            // A StringSymbol nested in another symbol is swapped for that symbol, so the caret
            // lands beside the whole construct.
            if (symbol is StringSymbol && !(father is InsertSymbol) && !(father is MainSymbol)) {
              symbol = father;
              father = symbol.Father;
            }

            // Clicking right of the centre gives the symbol's own index, otherwise one less than
            // that.
            this.editorContainer.FormulaCursor.Position.CurrentIndex = father.Contents.IndexOf(symbol) - (isLeft ? 1 : 0);
            this.editorContainer.FormulaCursor.Position.CurrentMathRow = FormulaHelper.GetBaseModel(father, editorContainer);
          }

          this.editorContainer.FormulaCursor.FixPosition();
          this.editorContainer.FormulaCursor.Show();
          this.editorContainer.Focus();
        }
      }
    }

    void editorContainer_QueryCursor(object sender, QueryCursorEventArgs e) {
      if (!e.Handled) {
        e.Handled = true;

        e.Cursor = Cursors.IBeam;
      }
    }

    void editorContainer_MouseMove(object sender, MouseEventArgs e) {
      if (!e.Handled) {
        e.Handled = true;
      }
    }

    void editorContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
      if (!e.Handled) {
        e.Handled = true;
      }
    }
  }
}
