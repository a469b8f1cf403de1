using System.Runtime.InteropServices;

namespace SolviVo.Utils.PPT
{
    /// <summary>
    /// Looks up COM servers that have registered themselves in the Running Object Table.
    /// </summary>
    public static class ROTHelper
    {
        /// <summary>
        /// The running instance registered for the ProgID, or null while there is none.
        /// </summary>
        public static object GetRunningComInstance(string progId)
        {
            try
            {
                return Marshal.GetActiveObject(progId);
            }
            catch (COMException)
            {
                return null;
            }
        }
    }
}
