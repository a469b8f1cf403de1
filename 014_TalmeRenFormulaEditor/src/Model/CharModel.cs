/*
 * Leaf node holding one piece of text, which is filtered through Escaper.XmlFilter once in the
 * constructor. ToString returns that filtered text, and since the node has no caret anchors, the
 * cursor passes it in one step.
 */
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Model
{
    public class CharModel : BaseModel
    {
        private readonly string _text;

        #region Property
        /// <summary>
        /// 单个单词
        /// </summary>
        public string Text => this._text;
        #endregion

        #region 构造函数
        public CharModel(string text)
        {
            //保存之前先对字符串进行预处理
            this._text = Escaper.XmlFilter(text);
        }
        #endregion

        #region 显示
        /// <summary>
        /// 输出
        /// </summary>
        public override string ToString()
        {
            return this._text;
        }
        #endregion
    }
}
