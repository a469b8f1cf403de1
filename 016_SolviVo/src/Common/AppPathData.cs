using TalmeRen.Entity.GlobalVariables;

namespace SolviVo.Common
{
    /// <summary>
    /// Folders SolviVo shares with the programs it starts.
    /// </summary>
    public static class AppPathData
    {
        /// <summary>
        /// The slide-image cache that BrabeRen fills (TalmeRen.Entity's SWAppPath.TempPPTPath).
        /// </summary>
        public static string TempPPTPath => SWAppPath.TempPPTPath;
    }
}
