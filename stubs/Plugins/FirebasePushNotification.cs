// Stand-in for Plugin.FirebasePushNotification: written from the app's calls; not the real package.
// There is no Firebase: messages come from the text screen's push/pushopen commands, sent as the
// MessagingCenter signals "Push.Received" and "Push.Opened" that Initialize listens to. Topics are
// only remembered (SubscribedTopics) and no token is ever issued.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Xamarin.Forms;

namespace Plugin.FirebasePushNotification
{
    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);

    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);

    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);

    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public interface IFirebasePushNotification
    {
        string Token { get; }

        string[] SubscribedTopics { get; }

        event FirebasePushNotificationTokenEventHandler OnTokenRefresh;

        event FirebasePushNotificationDataEventHandler OnNotificationReceived;

        event FirebasePushNotificationResponseEventHandler OnNotificationOpened;

        void Subscribe(string topic);

        void Unsubscribe(string topic);

        void UnsubscribeAll();
    }

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new FirebasePushNotificationImplementation();
    }

    public static class FirebasePushNotificationManager
    {
        public static string DefaultNotificationChannelId { get; set; }

        public static string DefaultNotificationChannelName { get; set; }

        public static void Initialize(Context context, bool resetToken, bool createDefaultNotificationChannel = true, bool autoRegistration = true)
        {
            var push = (FirebasePushNotificationImplementation)CrossFirebasePushNotification.Current;
            // On Android this runs once per process; a host that starts the application again in
            // one process (the tests) starts it with no listeners, as a new process would.
            push.ClearListeners();
            // Initialize runs once per MainApplication; listen only once however often it runs.
            MessagingCenter.Unsubscribe<object, IDictionary<string, object>>(push, "Push.Received");
            MessagingCenter.Unsubscribe<object, IDictionary<string, object>>(push, "Push.Opened");
            MessagingCenter.Subscribe<object, IDictionary<string, object>>(push, "Push.Received", (s, data) => push.Received(data));
            MessagingCenter.Subscribe<object, IDictionary<string, object>>(push, "Push.Opened", (s, data) => push.Opened(data));
        }
    }

    internal class FirebasePushNotificationImplementation : IFirebasePushNotification
    {
        private readonly List<string> _topics = new List<string>();

        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;

        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;

        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;

        public string Token => null;

        public string[] SubscribedTopics
        {
            get
            {
                lock (_topics)
                {
                    return _topics.ToArray();
                }
            }
        }

        public void Subscribe(string topic)
        {
            lock (_topics)
            {
                if (!_topics.Contains(topic))
                {
                    _topics.Add(topic);
                }
            }
        }

        public void Unsubscribe(string topic)
        {
            lock (_topics)
            {
                _topics.Remove(topic);
            }
        }

        public void UnsubscribeAll()
        {
            lock (_topics)
            {
                _topics.Clear();
            }
        }

        internal void ClearListeners()
        {
            OnTokenRefresh = null;
            OnNotificationReceived = null;
            OnNotificationOpened = null;
        }

        // Each message gets its own writable copy, as the app adds a "silent" key to it.
        internal void Received(IDictionary<string, object> data)
        {
            OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(new Dictionary<string, object>(data)));
        }

        internal void Opened(IDictionary<string, object> data)
        {
            OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(new Dictionary<string, object>(data)));
        }
    }
}
