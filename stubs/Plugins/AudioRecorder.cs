// Stand-in for Plugin.AudioRecorder: written from the app's calls; not the real package.
// There is no microphone: a recording is silence, written on stop as a WAV file (8 kHz, 16-bit,
// mono) as long as the recording lasted, so the app has a real file to play and upload.
// StopRecordingOnSilence / StopRecordingAfterTimeout are kept but change nothing.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.AudioRecorder
{
    public class AudioRecorderService
    {
        private const int SampleRate = 8000;

        private DateTime _started;

        public bool StopRecordingOnSilence { get; set; }

        public bool StopRecordingAfterTimeout { get; set; }

        public TimeSpan TotalAudioTimeout { get; set; } = TimeSpan.FromSeconds(30);

        public bool IsRecording { get; private set; }

        public string FilePath { get; private set; }

        public Task StartRecording()
        {
            FilePath = null;
            _started = DateTime.Now;
            IsRecording = true;
            return Task.CompletedTask;
        }

        public Task StopRecording(bool continueProcessing = true)
        {
            if (!IsRecording)
            {
                return Task.CompletedTask;
            }
            IsRecording = false;
            var seconds = Math.Min((DateTime.Now - _started).TotalSeconds, TotalAudioTimeout.TotalSeconds);
            var dataLength = (int)(seconds * SampleRate) * 2;
            var path = Path.Combine(Path.GetTempPath(), "ARS_recording.wav");
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + dataLength);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(SampleRate);
                writer.Write(SampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(dataLength);
                writer.Write(new byte[dataLength]);
            }
            FilePath = path;
            return Task.CompletedTask;
        }
    }
}
