// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init and its platform services: written
// from what Xamarin.Forms 5 core asks of a platform; not the real platform (there is no renderer).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Makes the calling thread the app's main thread and puts the platform services in place,
        /// as the real Forms.Init does for Android.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            MainLooper.Prepare();
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // The idiom is fixed to phone in this stub, whereas the real Init chooses phone or
            // tablet from the device's screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => !MainLooper.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always light in this stub, whereas the real platform follows the device's night-mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainLooper.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => MainLooper.StartTimer(interval, callback);

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        // Android's sizes (in dp) for the named font sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

        /// <summary>There is no browser: the screen shows the address that would open.</summary>
        public void OpenUriAction(Uri uri) => TextScreen.Note("opened " + uri);

        public void QuitApplication() => TextScreen.Note("app quit");

        /// <summary>Labels measure with the TextView metric; other views ask for a plain 40 dp row.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            if (view is Label label)
            {
                var text = new global::Android.Widget.TextView(global::Android.App.Application.Context);
                text.SetText(label.Text ?? label.FormattedText?.ToString(), global::Android.Widget.TextView.BufferType.Normal);
                text.SetTextSize(global::Android.Util.ComplexUnitType.Dip, (float)label.FontSize);
                var width = double.IsInfinity(widthConstraint) ? 0 : (int)widthConstraint;
                text.Measure(
                    global::Android.Views.View.MeasureSpec.MakeMeasureSpec(width, width == 0 ? global::Android.Views.MeasureSpecMode.Unspecified : global::Android.Views.MeasureSpecMode.AtMost),
                    global::Android.Views.View.MeasureSpec.MakeMeasureSpec(0, global::Android.Views.MeasureSpecMode.Unspecified));
                return new SizeRequest(new Size(text.MeasuredWidth, text.MeasuredHeight));
            }
            return new SizeRequest(new Size(double.IsInfinity(widthConstraint) ? 100 : widthConstraint, 40));
        }
    }

    /// <summary>A 360 × 640 dp phone at density 2.</summary>
    internal class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// These sizes are fixed in this stub, unlike the real device info, which reads them from
        /// the actual display.
        /// </summary>
        public override Size PixelScreenSize => new Size(720, 1280);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 2;
    }

    /// <summary>Drives animations from a 16 ms timer on the main looper, in real time.</summary>
    internal class LooperTicker : Ticker
    {
        private bool enabled;

        protected override void EnableTimer()
        {
            enabled = true;
            MainLooper.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (enabled)
                {
                    SendSignals();
                }
                return enabled;
            });
        }

        protected override void DisableTimer()
        {
            enabled = false;
        }
    }

    /// <summary>The Device.Styles keys Xamarin.Forms looks up, with Android's font sizes.</summary>
    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            void Add(string key, double size) => resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return resources;
        }
    }

    /// <summary>The app's private store: a folder under the local application data.</summary>
    internal class FolderStorage : IIsolatedStorageFile
    {
        private static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JalreVo", "store");

        private static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
