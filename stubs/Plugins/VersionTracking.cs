// Stand-in for Plugin.VersionTracking: written from the app's calls; not the real package.
// The version is that of the entry assembly (the app's host), as there is no package manifest.
using System.Reflection;

namespace Plugin.VersionTracking.Abstractions
{
    public interface IVersionTracking
    {
        string CurrentVersion { get; }
    }
}

namespace Plugin.VersionTracking
{
    using Plugin.VersionTracking.Abstractions;

    public static class CrossVersionTracking
    {
        public static IVersionTracking Current { get; } = new VersionTrackingImplementation();
    }

    internal class VersionTrackingImplementation : IVersionTracking
    {
        public string CurrentVersion => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0";
    }
}
