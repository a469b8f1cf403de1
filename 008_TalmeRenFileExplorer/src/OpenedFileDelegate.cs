namespace TalmeRen.FileExplorer
{
    /// <summary>
    /// Hands the full paths of the files chosen in the explorer to its host.
    /// </summary>
    public delegate void OpenedFileDelegate(string[] fileFullPaths);
}
