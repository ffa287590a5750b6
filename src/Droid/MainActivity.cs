using Android.App;
using Android.OS;
using Prism;
using Prism.Ioc;
using JalreVo.Droid.Managers;
using JalreVo.Droid.Services;
using JalreVo.Managers;
using JalreVo.Services;

namespace JalreVo.Droid
{
    [Activity(Label = "JalreVo", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App(new AndroidInitializer()));
        }
    }

    /// <summary>
    /// Registers what only the Android head can supply: its own implementations of the shared
    /// services and the Android plug-in instances they take.
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(Plugin.DownloadManager.CrossDownloadManager.Current);
            containerRegistry.RegisterInstance(Plugin.CurrentActivity.CrossCurrentActivity.Current);
            containerRegistry.RegisterSingleton<ITextMeter, TextMeterImplementation>();
            containerRegistry.RegisterSingleton<IMediaManager, MediaManager>();
            // One audio output: the recorder's playback and the audio preview share the player.
            containerRegistry.RegisterSingleton<IAudioPlayerService, AudioPlayerService>();
            // One per sign-in page: each page attaches its own handlers to the events.
            containerRegistry.Register<IOAuth2Service, OAuth2Service>();
            containerRegistry.RegisterSingleton<IAppPurchaseManager, AppPurchaseManager>();
        }
    }
}
