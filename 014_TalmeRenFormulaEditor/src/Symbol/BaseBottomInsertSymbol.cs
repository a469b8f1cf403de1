/*
 * Builds a symbol from up to three symbols, an empty list or a whole list. Every constructor ends
 * in the list constructor. That constructor drops null entries, makes this symbol the Father of
 * each kept symbol and appends them to the inherited Contents list.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Symbol
{
    public class BaseBottomInsertSymbol : InsertSymbol
    {
        #region Constructors

        public BaseBottomInsertSymbol()
            : this(new List<BaseSymbol>())
        {
        }

        public BaseBottomInsertSymbol(string content)
            : this(new List<BaseSymbol>())
        {
        }

        public BaseBottomInsertSymbol(BaseSymbol content)
            : this(new List<BaseSymbol> { content })
        {
        }

        public BaseBottomInsertSymbol(BaseSymbol content1, BaseSymbol content2)
            : this(new List<BaseSymbol> { content1, content2 })
        {
        }

        public BaseBottomInsertSymbol(BaseSymbol content1, BaseSymbol content2, BaseSymbol content3)
            : this(new List<BaseSymbol> { content1, content2, content3 })
        {
        }

        public BaseBottomInsertSymbol(List<BaseSymbol> contents)
        {
            var result = contents.Where(c => c != null).ToList();
            // When the only non-null entry is itself an InsertSymbol, that wrapper is not nested.
            // Its own children are taken instead. For example, one wrapper holding two symbols
            // yields this symbol with those two as direct children.
            if (result.Count == 1 && result.First()is InsertSymbol)
            {
                result = result.First().Contents;
            }
            foreach (var item in result)
            {
                item.Father = this;
            }
            Contents.AddRange(result);
        }

        #endregion
    }
}
