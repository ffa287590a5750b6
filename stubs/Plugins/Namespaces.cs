// Stand-in for Microcharts and Rg.Plugins.Popup: the app only imports these namespaces (no type is
// used), so each holds one internal marker type to make the namespace exist. No Microcharts `Entry`
// is declared: it would clash with Xamarin.Forms.Entry in the files that import both.
namespace Microcharts
{
    internal static class NamespaceMarker
    {
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
