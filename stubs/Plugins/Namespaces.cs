// Stand-in for Rg.Plugins.Popup: the app only imports this namespace (no type is used), so it holds
// one internal marker type to make the namespace exist. Microcharts has its own file.
namespace Rg.Plugins.Popup.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
