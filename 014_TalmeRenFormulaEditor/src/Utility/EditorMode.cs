namespace TalmeRen.FormulaEditor.Utility {
  /// <summary>
  /// The editor's working modes.
  /// </summary>
  public enum EditorMode : int {
    prepare,
    teaching,
    Edit,
    Preview,
    // Names other parts use for the members above.
    FormulaEditor = teaching,
    ChemicalEquationEditor = prepare,
    Flowchart = teaching,
    StuWrite = prepare,
  }
}
