// Stand-in for Mono.Android's Android.Media.MediaPlayer: written from the app's calls in src/Droid;
// not the real binding. There is no audio output: Start "plays" the file for as long as it lasts
// (a WAV file's length from its header; other files count as one second), then raises Completion
// on the main thread, as Android does on the player's looper.
using System;
using System.IO;
using Xamarin.Forms.Platform.Android;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        private string source;
        // Each start, pause or stop begins a new run; only the current run may complete.
        private int run;

        public event EventHandler Completion;

        public bool IsPlaying { get; private set; }

        /// <summary>The length in milliseconds, known once prepared.</summary>
        public int Duration { get; private set; }

        /// <summary>Android refuses a file it cannot open with an IOException.</summary>
        public void SetDataSource(string path)
        {
            if (!File.Exists(path))
            {
                throw new Java.IO.IOException("setDataSource failed: " + path);
            }
            source = path;
        }

        public void Prepare()
        {
            var bytes = File.ReadAllBytes(source);
            // A canonical WAV header: byte rate at 28, data length at 40.
            var isWav = bytes.Length >= 44 && bytes[0] == 'R' && bytes[8] == 'W' && BitConverter.ToInt32(bytes, 28) > 0;
            Duration = isWav ? (int)(BitConverter.ToInt32(bytes, 40) * 1000L / BitConverter.ToInt32(bytes, 28)) : 1000;
        }

        public void Start()
        {
            var current = ++run;
            IsPlaying = true;
            MainLooper.StartTimer(TimeSpan.FromMilliseconds(Math.Max(Duration, 1)), () =>
            {
                if (run == current)
                {
                    IsPlaying = false;
                    Completion?.Invoke(this, EventArgs.Empty);
                }
                return false;
            });
        }

        public void Pause()
        {
            run++;
            IsPlaying = false;
        }

        public void Stop()
        {
            run++;
            IsPlaying = false;
        }

        public void Release()
        {
            Stop();
            Completion = null;
        }
    }
}

namespace Java.IO
{
    public class IOException : Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }
}
