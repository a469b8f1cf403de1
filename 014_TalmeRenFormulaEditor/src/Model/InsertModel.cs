/*
 * Editable slot, a node the cursor can sit in, which lists itself as its only caret anchor.
 * Construction skips nulls, flattens a lone slot argument and re-parents the kept children.
 * RemoveCaretAnchor and InsertCaretAnchor splice a slot out of, or into, its parent's children
 * while keeping the Father links in step.
 */
using TalmeRen.FormulaEditor.Interface;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    public class InsertModel : BaseModel, ISymbol, ICaretAnchor
    {
        #region 构造函数
        public InsertModel() : this(new List<BaseModel>())
        {
        }

        public InsertModel(string content) : this(new List<BaseModel>())
        {
        }

        public InsertModel(BaseModel content) : this(new List<BaseModel>{content})
        {
        }

        public InsertModel(BaseModel content1, BaseModel content2) : this(new List<BaseModel> { content1, content2 })
        {
        }

        public InsertModel(BaseModel content1, BaseModel content2, BaseModel content3) : this(new List<BaseModel> { content1, content2, content3 })
        {
        }

        public InsertModel(List<BaseModel> contents)
        {

            var newContents = new List<ISymbol>();
            foreach (var symbol in contents)
            {
                if (symbol != null)
                {
                    newContents.Add(symbol);
                }
            }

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

        #region 填空特殊处理
        /// <summary>
        /// 获取光标可以出现的地方
        /// </summary>
        public override List<ISymbol> GetCaretAnchors()
        {
            return new List<ISymbol> { this };
        }
        /// <summary>
        /// 移除光标以及光标包含
        /// </summary>
        public List<ISymbol> RemoveCaretAnchor()
        {
            // Father must be set and must contain this slot, because the splice point comes from
            // IndexOf. For example, father [a, S, d] with S holding [b, c] becomes [a, b, c, d],
            // and b and c then point to the father.
            var subs = this.Contents.ToList();

            var father = this.Father;
            var index = father.Contents.IndexOf(this);
            father.Contents.Remove(this);
            father.Contents.InsertRange(index, subs);
            foreach (var item in subs)
            {
                item.Father = father;
            }
            this.Contents.Clear();

            return subs;
        }

        /// <summary>  
        /// 当插入到了ICaretAnchor中时的处理
        /// </summary>
        public void InsertCaretAnchor(List<ISymbol> sons)
        {
            // The sons must sit next to each other in their father, in the same order, because
            // exactly sons.Count entries are removed starting at the first son. For example,
            // father [a, b, c, d] with sons [b, c] becomes [a, S, d]. An empty list throws at
            // First().
            var father = sons.First().Father;
            this.Contents.AddRange(sons);
            foreach (var son in sons)
            {
                son.Father = this;
            }
            var index = father.Contents.IndexOf(sons.First());
            father.Contents.RemoveRange(index, sons.Count);
            father.Contents.Insert(index, this);
            this.Father = father;
        }

        /// <summary>
        /// 是否需要删除
        /// </summary>
        public bool IsNeedRemove()
        {
            // True only when the slot holds exactly one child that is itself a caret anchor, such
            // as a slot wrapped around another slot. An empty slot returns false.
            if (this.Contents.Count == 1)
            {
                return this.Contents.First() is ICaretAnchor;
            }

            return false;
        }
        #endregion
    }
}
