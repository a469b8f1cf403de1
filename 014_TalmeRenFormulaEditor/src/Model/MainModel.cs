/*
 * Root of the formula tree, with no Father. The list constructor wraps its contents in one
 * InsertModel, whereas the single-node constructor adds the node unwrapped, so that node is an
 * anchor only if it implements ICaretAnchor.
 */
using TalmeRen.FormulaEditor.Interface;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    public class MainModel : BaseModel
    {
        #region 构造函数
        public MainModel() : this(new List<BaseModel>())
        {
        }

        public MainModel(string content) : this(new List<BaseModel>())
        {
        }

        public MainModel(BaseModel content)
        {
            this.Father = null;
            content.Father = this;
            this.Contents.Add(content);
        }

        public MainModel(List<BaseModel> contents)
        {
            this.Father = null;
            this.Contents.Add(new InsertModel(contents) { Father = this });
        }
        #endregion

        #region 获取游标停留处
        /// <summary>
        /// Cursor movement stops at the first and last of these anchors instead of leaving the
        /// root.
        /// </summary>
        public override List<ISymbol> GetCaretAnchors()
        {
            return this.Contents.Where(c => c is ICaretAnchor).ToList();
        }
        #endregion
    }
}
