// Stand-in for Plugin.CurrentActivity: written from the app's calls; not the real package.
// Activity is set by the app's own LifecycleCallbacks; AppContext is the application context.
using Android.App;
using Android.Content;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        Context AppContext { get; }

        void Init(Application application);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    internal class CurrentActivityImplementation : ICurrentActivity
    {
        public Activity Activity { get; set; }

        public Context AppContext => Application.Context;

        public void Init(Application application)
        {
        }
    }
}
