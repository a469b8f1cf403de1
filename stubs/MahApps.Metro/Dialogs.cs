// Stand-in for the MahApps.Metro.Controls.Dialogs namespace (not served by any registry here): files of
// 024 and 043 import it but call none of its types, so the namespace only has to exist.
namespace MahApps.Metro.Controls.Dialogs
{
    internal static class NamespaceMarker
    {
    }
}
