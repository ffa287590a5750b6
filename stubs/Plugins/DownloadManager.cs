// Stand-in for Plugin.DownloadManager (+ .Abstractions): written from the app's calls; not the real
// package. In place of Android's download service it really GETs the URL with HttpClient and saves
// the body where PathNameForDownloadedFile says (a temp file if that gives no path), reporting
// RUNNING, then COMPLETED or FAILED.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.DownloadManager.Abstractions;

namespace Plugin.DownloadManager.Abstractions
{
    public enum DownloadFileStatus
    {
        INITIALIZED,
        PENDING,
        RUNNING,
        PAUSED,
        COMPLETED,
        CANCELED,
        FAILED
    }

    public interface IDownloadFile : INotifyPropertyChanged
    {
        string Url { get; }

        DownloadFileStatus Status { get; }
    }

    public interface IDownloadManager
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;

        Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        IDownloadFile CreateDownloadFile(string url);

        void Start(IDownloadFile file, bool mobileNetworksEnabled = true);
    }
}

namespace Plugin.DownloadManager
{
    public static class CrossDownloadManager
    {
        public static IDownloadManager Current { get; } = new DownloadManagerImplementation();
    }

    internal class DownloadFile : IDownloadFile
    {
        private DownloadFileStatus _status;

        public DownloadFile(string url)
        {
            Url = url;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Url { get; }

        public DownloadFileStatus Status
        {
            get => _status;
            set
            {
                _status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }
    }

    internal class DownloadManagerImplementation : IDownloadManager
    {
        private static readonly HttpClient Http = new HttpClient();

        private readonly ObservableCollection<IDownloadFile> _queue = new ObservableCollection<IDownloadFile>();

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add => _queue.CollectionChanged += value;
            remove => _queue.CollectionChanged -= value;
        }

        public Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        public IDownloadFile CreateDownloadFile(string url) => new DownloadFile(url);

        /// <summary>
        /// mobileNetworksEnabled is ignored in this stub, which downloads over whatever network the
        /// host has; the real package uses it to restrict the Android download request to Wi-Fi
        /// when false.
        /// </summary>
        public void Start(IDownloadFile file, bool mobileNetworksEnabled = true)
        {
            var download = (DownloadFile)file;
            lock (_queue)
            {
                _queue.Add(download);
            }
            // Off the caller's thread, as the app subscribes to the file's changes after Start.
            Task.Run(async () =>
            {
                // This stub only ever sets RUNNING, then COMPLETED or FAILED; the real package
                // follows Android's download states, so a file can also report PENDING or PAUSED.
                download.Status = DownloadFileStatus.RUNNING;
                try
                {
                    var bytes = await Http.GetByteArrayAsync(download.Url);
                    var path = PathNameForDownloadedFile?.Invoke(download);
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.GetTempFileName();
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, bytes);
                    download.Status = DownloadFileStatus.COMPLETED;
                }
                catch (Exception)
                {
                    download.Status = DownloadFileStatus.FAILED;
                }
                lock (_queue)
                {
                    _queue.Remove(download);
                }
            });
        }
    }
}
