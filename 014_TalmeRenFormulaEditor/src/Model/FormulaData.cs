/*
 * Holds one editor's formula tree and edits its rows through Insert and Remove. Each edit, and
 * each replacement of MainFormula, raises UpdateCusor with a SymbolPosition describing the change.
 * Listeners use that position to move the caret and refresh the window. FormulaText converts the
 * tree to and from XML text through FormulaHelper.
 */
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    public class FormulaData
    {
        /// <summary>
        /// The constructor assigns this field directly, so no UpdateCusor event fires there.
        /// </summary>
        private MainModel mainFormula;

        public MainModel MainFormula
        {
            get { return mainFormula; }
            // Raises UpdateCusor at index -1 in the new model's first caret anchor, so the caret
            // starts at the front. The model needs at least one caret anchor, or First throws.
            set
            {
                mainFormula = value;
                SymbolPosition initializePosition = new SymbolPosition()
                {
                    CurrentIndex = -1,
                    CurrentMathRow = mainFormula.GetCaretAnchors().First()
                };
                OnUpdateCusor(initializePosition);
            }
        }


        public string FormulaText
        {
            get
            {
                // With no tree the text is empty.
                if (MainFormula != null)
                {
                    try
                    {
                        return FormulaHelper.Serializer(mainFormula);
                    }
                    catch (OutOfMemoryException)
                    {
                        // On OutOfMemoryException a full collection is forced and serialization is
                        // retried once; a second failure propagates.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                        return FormulaHelper.Serializer(mainFormula);
                    }
                }
                else
                    return string.Empty;
            }
            set
            {
                try
                {
                    // Parses the XML with whitespace kept, then deserializes it. Any exception in
                    // parsing, deserializing or the MainFormula setter falls back to a new
                    // MainModel, which still raises UpdateCusor.
                    var xelement = XElement.Parse(value, LoadOptions.PreserveWhitespace);
                    MainFormula = FormulaHelper.Deserializer(xelement) as MainModel;
                }
                catch (Exception)
                {
                    MainFormula = new MainModel();
                }
            }
        }

        public FormulaData()
        {
            mainFormula = new MainModel();
        }

        /// <summary>
        /// 插入公式
        /// </summary>
        /// <param name="position">插入点位置</param>
        /// <param name="maths">插入的公式群</param>
        public void Insert(SymbolPosition position, List<ISymbol> maths)
        {
            // A null or empty list changes nothing and raises no event.
            if (maths != null && maths.Any())
            {
                foreach (var math in maths)
                {
                    // Each symbol is re-parented to the row before insertion.
                    math.Father = position.CurrentMathRow;
                }
                // Inserts after the current element: index -1 puts the symbols at the front, and
                // index 2 puts the first one at position 3.
                position.CurrentMathRow.Contents.InsertRange(position.CurrentIndex + 1, maths);
                // The event carries a copy of the position plus the inserted symbols, so
                // GetNewPosition can advance the caret past them.
                var updatePosition = new SymbolPosition(position);
                updatePosition.InsertMaths.AddRange(maths);
                OnUpdateCusor(updatePosition);
            }
        }

        public ISymbol Remove(SymbolPosition position, System.Windows.Documents.LogicalDirection direction)
        {
            var result = position.CurrentMath;
            // Backward removes the element at CurrentIndex, and Forward removes the one at
            // CurrentIndex + 1.
            if (direction == System.Windows.Documents.LogicalDirection.Forward)
            {
                result = position.CurrentMathRow.Contents[position.CurrentIndex + 1];
            }
            position.CurrentMathRow.Contents.Remove(result);
            // The event records the removed symbol and the direction, which GetNewPosition uses to
            // step the caret back for Backward only.
            var updatePosition = new SymbolPosition(position);
            updatePosition.RemoveMaths.Add(result);
            updatePosition.DeleteDirection = direction;
            OnUpdateCusor(updatePosition);
            return result;
        }

        #region 引用FormulaDataObject核心数据的方法
        public event EventHandler<SymbolPosition> UpdateCusor;

        public void OnUpdateCusor(SymbolPosition e)
        {
            // With no subscribers nothing happens.
            UpdateCusor?.Invoke(this, e);
        }
        #endregion
    }
}
