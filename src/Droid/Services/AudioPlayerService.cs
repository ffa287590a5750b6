using System;
using Android.Media;
using JalreVo.Services;

namespace JalreVo.Droid.Services
{
    /// <summary>
    /// Plays one audio file at a time through Android's MediaPlayer; a new file replaces the one
    /// playing, and the end of a file calls OnFinishedPlaying.
    /// </summary>
    public class AudioPlayerService : IAudioPlayerService
    {
        private MediaPlayer _mediaPlayer;

        public Action OnFinishedPlaying { get; set; }

        public void Play(string pathToAudioFile)
        {
            if (_mediaPlayer != null)
            {
                _mediaPlayer.Release();
            }
            _mediaPlayer = new MediaPlayer();
            _mediaPlayer.Completion += (sender, e) => OnFinishedPlaying?.Invoke();
            try
            {
                _mediaPlayer.SetDataSource(pathToAudioFile);
            }
            catch (Java.IO.IOException)
            {
                // A file still downloading is not there yet; the callers play it again once the
                // media manager reports it complete.
                _mediaPlayer = null;
                return;
            }
            _mediaPlayer.Prepare();
            _mediaPlayer.Start();
        }

        /// <summary>
        /// Resumes the paused file; does nothing before a file was played.
        /// </summary>
        public void Play()
        {
            _mediaPlayer?.Start();
        }

        public void Pause()
        {
            if (_mediaPlayer != null && _mediaPlayer.IsPlaying)
            {
                _mediaPlayer.Pause();
            }
        }
    }
}
