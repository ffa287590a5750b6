// Stand-in for the device parts of Xamarin.Essentials that the app calls: permissions and the app's
// settings screen; written from the app's calls, not the real package. The package's portable
// build, the only one that runs off a device, throws for every permission check, so it cannot
// serve here. There is no permission dialog: the user of this host has granted what is asked.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public class Microphone : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();
    }

    public static class AppInfo
    {
        /// <summary>
        /// Opens the app's page in the device settings; there is none here.
        /// </summary>
        public static void ShowSettingsUI()
        {
        }
    }
}
