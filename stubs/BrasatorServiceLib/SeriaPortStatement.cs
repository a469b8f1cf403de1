// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it): the base class
// of 044's RemoteControlBizlogic, which calls none of its members.
namespace BrasatorServiceLib
{
    public abstract class SeriaPortStatement
    {
    }
}
