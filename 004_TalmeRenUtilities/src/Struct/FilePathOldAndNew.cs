namespace TalmeRen.Utilities.Struct
{
    /// <summary>
    /// 新旧文件路径
    /// </summary>
    public struct FilePathOldAndNew
    {
        /// <summary>
        /// 源路径
        /// </summary>
        public string RealPath;
        /// <summary>
        /// 新拷贝路径
        /// </summary>
        public string NewCopyedPath;
    }
}
