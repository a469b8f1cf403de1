/*
 * Builds a symbol from up to three symbols, an empty list or a whole list. All of them go through
 * the list constructor. That constructor filters out nulls, sets this symbol as Father of each
 * remaining symbol and adds them to the inherited Contents list.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Symbol
{
    public class BaseTopInsertSymbol : InsertSymbol
    {
        #region Constructors

        public BaseTopInsertSymbol()
            : this(new List<BaseSymbol>())
        {
        }

        public BaseTopInsertSymbol(string content)
            : this(new List<BaseSymbol>())
        {
        }

        public BaseTopInsertSymbol(BaseSymbol content)
            : this(new List<BaseSymbol> { content })
        {
        }

        public BaseTopInsertSymbol(BaseSymbol content1, BaseSymbol content2)
            : this(new List<BaseSymbol> { content1, content2 })
        {
        }

        public BaseTopInsertSymbol(BaseSymbol content1, BaseSymbol content2, BaseSymbol content3)
            : this(new List<BaseSymbol> { content1, content2, content3 })
        {
        }

        public BaseTopInsertSymbol(List<BaseSymbol> contents)
        {
            //delete null, avoiding missing content
            var result = contents.Where(c => c != null).ToList();
            // A single InsertSymbol entry is unwrapped. Its children become this symbol's children
            // and the wrapper itself is left out. Two or more entries, or one entry of another
            // type, are added as they are.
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
