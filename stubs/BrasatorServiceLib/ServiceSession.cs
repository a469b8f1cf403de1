// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it), written from
// its callers in 044: values the service keeps for its session.
namespace BrasatorServiceLib
{
    public static class ServiceSession
    {
        /// <summary>
        /// The App folder path that the service app reports with "GetEDUPath#ss#path".
        /// </summary>
        public static string StrEDUPath { get; set; }
    }
}
