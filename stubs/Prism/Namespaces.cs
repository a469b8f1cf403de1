// Stand-in for the Prism 4 namespaces Microsoft.Practices.Prism.Events and
// Microsoft.Practices.Prism.Interactivity.InteractionRequest: files of 002 and 015 import them but call
// none of their types, so each namespace only has to exist.
namespace Microsoft.Practices.Prism.Events
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    internal static class NamespaceMarker
    {
    }
}
