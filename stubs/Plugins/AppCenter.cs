// Stand-in for Microsoft.AppCenter (+ .Analytics, .Crashes): written from the app's calls; not the
// real package. No network: Start accepts the placeholder secret and checks nothing; events and
// errors are written as one line each to System.Diagnostics.Debug.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Debug.WriteLine("AppCenter.Start: " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var details = properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
            Debug.WriteLine("Analytics.TrackEvent: " + name + details);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Debug.WriteLine("Crashes.TrackError: " + exception?.GetType().Name + ": " + exception?.Message);
        }
    }
}
