/*
 * Audio playback: play a file, play or pause without a path, and a callback for when playback
 * ends.
 */
using System;

namespace JalreVo.Services
{
    public interface IAudioPlayerService
    {
        void Play(string pathToAudioFile);

        void Play();

        void Pause();

        Action OnFinishedPlaying { get; set; }
    }
}
