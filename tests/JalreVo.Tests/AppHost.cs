using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using JalreVo.Droid;
using JalreVo.Helpers;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// The app has one main thread and one current Application, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalreVo.Tests
{
    /// <summary>
    /// Starts the app the way example/ does, with its own settings folder and, when asked, its own
    /// stand-in back end on a free local port.
    /// </summary>
    public sealed class AppHost : IDisposable
    {
        private readonly WebApplication server;

        public string DataFolder { get; }

        public AppHost(bool withServer = false)
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "jalrevo-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            if (withServer)
            {
                server = JalreVoApi.Server.Start("http://127.0.0.1:0");
                Config.JalreVoApiUrl = server.Urls.First();
            }
        }

        public WebApplication Server => server;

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
            // Off the app's main thread: its synchronization context is not pumped any more.
            if (server != null)
            {
                Task.Run(() => server.StopAsync()).GetAwaiter().GetResult();
            }
        }
    }
}
