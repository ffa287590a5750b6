/*
 * Sets up app-wide services once when the Android process starts: it registers activity lifecycle
 * callbacks and starts the current-activity plugin, then configures and starts Firebase push
 * notifications. The notification channel name and id are set before the push manager is
 * initialized, and a handler is attached afterwards.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;



namespace JalreVo.Droid
{
    //You can specify additional application information in this attribute
    [Application(Debuggable=false)]
    public class MainApplication : Application
    {

        /// <summary>
        /// Xamarin.Android uses this JNI handle constructor to create the managed instance of the
        /// Java application object.
        /// </summary>
        public MainApplication (System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transer)
          : base (handle, transer)
        {
        }

        public override void OnCreate()
        {
            RegisterActivityLifecycleCallbacks(new LifecycleCallbacks());
            base.OnCreate();

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this);


            // Android 8.0 (API 26) and later require a notification channel.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {
                Plugin.FirebasePushNotification.FirebasePushNotificationManager.DefaultNotificationChannelId = "DefaultChannel";
                Plugin.FirebasePushNotification.FirebasePushNotificationManager.DefaultNotificationChannelName = "General";
            }


            Plugin.FirebasePushNotification.FirebasePushNotificationManager.Initialize(this,false,true,true);
            // Received notifications are only written to debug output.
            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                System.Diagnostics.Debug.WriteLine("Received");
            };
        }
    }
}
