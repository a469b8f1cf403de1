/*
 * Node with two children, a top and a bottom slot unless others are passed, both given this node
 * as Father. Only children implementing ICaretAnchor count as anchors, and they keep their child
 * order for cursor movement.
 */
using TalmeRen.FormulaEditor.Interface;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    public class LogModel : BaseModel
    {
        #region 构造函数
        public LogModel() : this(new BaseTopInsertModel(), new BaseBottomInsertModel()) { }
        public LogModel(BaseModel child1, BaseModel child2)
        {
            child1.Father = this;
            child2.Father = this;

            this.Contents.Add(child1);
            this.Contents.Add(child2);
        }
        #endregion

        #region 获取游标停留处
        public override List<ISymbol> GetCaretAnchors()
        {
            return this.Contents.Where(c => c is ICaretAnchor).ToList();
        }
        #endregion
    }
}
