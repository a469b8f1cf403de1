namespace TalmeRen.FormulaEditor.Utility {
  /// <summary>
  /// 编辑器状态
  /// </summary>
  public enum EditorStatus : int {
    /// <summary>
    /// 无任何状态
    /// </summary>
    Null,
    /// <summary>
    /// 正常编辑模式
    /// </summary>
    Editing,
    /// <summary>
    /// 编辑预览模式
    /// </summary>
    PreEdit,
    /// <summary>
    /// 预览模式/非编辑 所有操作都不支持
    /// </summary>
    Preview,
    /// <summary>
    /// 渲染逻辑公式报错针对逻辑公式
    /// </summary>
    Error,
    // Names other parts use for the members above.
    Edit = Editing,
    Focus = PreEdit,
  }
}
