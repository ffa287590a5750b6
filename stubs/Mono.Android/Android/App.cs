// Stand-in for Mono.Android (Android.App, Android.Content, Android.OS, Android.Runtime, Java.Lang):
// written from the app's calls in src/Droid; not the real binding. There is no Android here, so the
// "system" part (creating an activity and moving it through its life cycle) is done by Launch/Pause/Resume.
using System;
using System.Collections.Generic;
using System.IO;
using Android.OS;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every bound Java object; here it only carries a (meaningless) handle.</summary>
    public class Object : IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        public void Dispose()
        {
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    /// <summary>Tells the Android linker to keep a type; nothing is linked here.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    public static class ResourceIdManager
    {
        // Android renumbers library resource ids at start-up; ids mean nothing without Android.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.OS
{
    /// <summary>Saved instance state: a plain key/value bag.</summary>
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out var value) ? value as string : null;

        public bool ContainsKey(string key) => values.ContainsKey(key);
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30
    }

    public static class Build
    {
        public static class VERSION
        {
            // A recent device, so the code paths for new API levels (notification channels) run.
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual string PackageName => "com.jalrevo.app";

        /// <summary>
        /// The app's external files folder. It lives under the local application data folder
        /// (the one the settings use) and is created on first use, as Android does.
        /// </summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JalreVo", "files");
            if (type != null)
            {
                path = Path.Combine(path, type);
            }
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public class ContextWrapper : Context
    {
    }

}

namespace Android.App
{
    using Android.Content;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : ContextWrapper
    {
        private static Application current;
        private readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
            current = this;
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : this()
        {
        }

        /// <summary>The running application; a plain one stands in when no head created its own.</summary>
        public static Context Context => Current;

        internal static Application Current => current ?? new Application();

        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Add(callback);
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Remove(callback);
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            // A copy, because a callback may unregister itself.
            foreach (var callback in callbacks.ToArray())
            {
                call(callback);
            }
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    /// <summary>
    /// An activity. Its life-cycle methods tell the application's registered callbacks, as
    /// Android's do; Launch, Pause and Resume play the system's part.
    /// </summary>
    public class Activity : ContextWrapper
    {
        public Application Application => Application.Current;

        public string Title { get; set; }

        public bool IsFinishing { get; private set; }

        /// <summary>What Android does when the launcher starts the activity: create, start, resume.</summary>
        public void Launch(Bundle savedInstanceState = null)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }

        /// <summary>The app goes to the background (home button, another app on top).</summary>
        public void Pause()
        {
            OnPause();
            OnSaveInstanceState(new Bundle());
            OnStop();
        }

        /// <summary>The app comes back to the foreground.</summary>
        public void Resume()
        {
            OnStart();
            OnResume();
        }

        public virtual void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                OnPause();
                OnStop();
                OnDestroy();
            }
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        }

        protected virtual void OnStart()
        {
            Application.Dispatch(c => c.OnActivityStarted(this));
        }

        protected virtual void OnResume()
        {
            Application.Dispatch(c => c.OnActivityResumed(this));
        }

        protected virtual void OnPause()
        {
            Application.Dispatch(c => c.OnActivityPaused(this));
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
            Application.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));
        }

        protected virtual void OnStop()
        {
            Application.Dispatch(c => c.OnActivityStopped(this));
        }

        protected virtual void OnDestroy()
        {
            Application.Dispatch(c => c.OnActivityDestroyed(this));
        }
    }
}
