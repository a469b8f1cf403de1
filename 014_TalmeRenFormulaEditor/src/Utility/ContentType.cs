namespace TalmeRen.FormulaEditor.Utility {
  /// <summary>
  /// 公式插入的数据类型
  /// </summary>
  public enum ContentType : int {
    /// <summary>
    /// 公式
    /// </summary>
    Symbol,
    /// <summary>
    /// 数字
    /// </summary>
    Number,
    /// <summary>
    /// 运算符
    /// </summary>
    Operator,
    /// <summary>
    /// 字母
    /// </summary>
    Alphabet,
    /// <summary>
    /// 汉字
    /// </summary>
    ChineseText,
    /// <summary>
    /// 希腊字母
    /// </summary>
    GreekAlphabet,
    /// <summary>
    /// 粗体运算符（其它字符命名）
    /// </summary>
    BoldOperator,
    /// <summary>
    /// 空格
    /// </summary>
    Space,
    /// <summary>
    /// 特殊(胶囊类型无法解析的)
    /// </summary>
    Special
  }
}
