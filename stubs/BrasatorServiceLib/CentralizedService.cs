// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it). Plain stand-in:
// CentralizedService uploads the classroom's information to the school's centralized control server,
// which is not here, so Scan only records that nothing was uploaded.
namespace BrasatorServiceLib
{
    public class CentralizedService
    {
        public void Scan()
        {
            Logging.Info("CentralizedService: no centralized control server here, nothing uploaded");
        }
    }
}
