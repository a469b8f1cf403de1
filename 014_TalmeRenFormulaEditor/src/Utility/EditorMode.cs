namespace TalmeRen.FormulaEditor.Utility {
  /// <summary>
  /// The editor's working modes.
  /// </summary>
  public enum EditorMode : int {
    prepare,
    teaching,
    Edit,
    Preview
  }
}
