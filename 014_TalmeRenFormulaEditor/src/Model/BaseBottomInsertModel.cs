/*
 * Bottom slot, used by FracModel and LogModel as their default second child. It is an InsertModel
 * subtype whose constructors all feed the list constructor. That constructor drops null entries,
 * unwraps a lone slot argument, and makes this slot the Father of every child it keeps.
 */
using TalmeRen.FormulaEditor.Interface;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    public class BaseBottomInsertModel : InsertModel
    {
        #region 构造函数
        public BaseBottomInsertModel() : this(new List<BaseModel>())
        {
        }

        public BaseBottomInsertModel(string content) : this(new List<BaseModel>())
        {
        }

        public BaseBottomInsertModel(BaseModel content) : this(new List<BaseModel>{content})
        {
        }

        public BaseBottomInsertModel(BaseModel content1, BaseModel content2) : this(new List<BaseModel>{content1, content2})
        {
        }

        public BaseBottomInsertModel(BaseModel content1, BaseModel content2, BaseModel content3) : this(new List<BaseModel>{content1, content2, content3})
        {
        }

        public BaseBottomInsertModel(List<BaseModel> contents)
        {
            var newContents = new List<ISymbol>();
            foreach (var symbol in contents)
            {
                if (symbol != null)
                {
                    newContents.Add(symbol);
                }
            }

            // A single slot argument is flattened: its children are taken over instead of nesting
            // a slot inside a slot. For example, passing a slot holding [a, b] yields Contents [a,
            // b].
            if (newContents.Count == 1 && newContents.First() is InsertModel insert)
            {
                newContents = insert.Contents;
            }

            foreach (var content in newContents)
            {
                content.Father = this;
            }

            this.Contents.AddRange(newContents);
        }
        #endregion
    }
}
