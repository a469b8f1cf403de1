// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it): files of 016
// and 020 import BrasatorServiceLib.HttpLib and BrasatorServiceLib.Common but call none of their
// types, so each namespace only has to exist.
namespace BrasatorServiceLib.HttpLib
{
    internal static class NamespaceMarker
    {
    }
}

namespace BrasatorServiceLib.Common
{
    internal static class NamespaceMarker
    {
    }
}
