using System;
using System.IO;
using System.Linq;
using Android.Runtime;
using JalreVo.Droid;
using JalreVo.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// The app has one main thread and one current Application, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalreVo.Tests
{
    /// <summary>
    /// Starts the app the way MainActivity is started, with its own settings folder.
    /// </summary>
    public sealed class AppHost : IDisposable
    {
        public string DataFolder { get; }

        public AppHost()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "jalrevo-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
        }

        /// <summary>
        /// Android's part: the application object, then the launcher activity.
        /// </summary>
        public App Launch()
        {
            new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
            new MainActivity().Launch();
            MainLooper.RunUntilIdle(TimeSpan.FromSeconds(30));
            return (App)Application.Current;
        }

        public string Screen(string command) => TextScreen.Execute(command);

        public static Page CurrentPage
        {
            get
            {
                var page = Application.Current.MainPage;
                while (true)
                {
                    switch (page)
                    {
                        case FlyoutPage flyout:
                            page = flyout.Detail;
                            break;
                        case NavigationPage nav:
                            page = nav.CurrentPage;
                            break;
                        default:
                            return page;
                    }
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
