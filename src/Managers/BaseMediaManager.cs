/*
 * Wraps a download manager so a media file is fetched only when no local copy exists, and reports
 * progress as MediaStatusChanged events keyed by URL. DownloadIfNeeded works out a local path
 * through the abstract path methods, checks Exists, and calls Download when the file is absent.
 * Subclasses supply the storage side: building paths, checking existence, copying streams and
 * clearing roots. The download manager asks GetPathNameForDownloadedFile where to save each file.
 * A path recorded in _requestedPaths by the folder-based overload takes precedence over the path
 * derived from the URL.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using Plugin.DownloadManager.Abstractions;

namespace JalreVo.Managers
{
    /// <summary>
    /// Carries a download's URL and its new status, so listeners can match each event to the
    /// request that started it.
    /// </summary>
    public class MediaStatusEventArgs : EventArgs
    {
        public string Url { get; }
        public MediaStatus Status { get; }

        public MediaStatusEventArgs(string url, MediaStatus status)
        {
            Url = url;
            Status = status;
        }
    }

    public abstract class BaseMediaManager : IMediaManager
    {
        protected IDownloadManager DownloadManager;

        /// <summary>
        /// Maps a URL to the folder-based path chosen for it. A later folder-based request for the
        /// same URL overwrites the entry, and the URL-only overload removes it.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _requestedPaths = new ConcurrentDictionary<string, string>();

        /// <inheritdoc/>
        public event EventHandler<MediaStatusEventArgs> MediaStatusChanged;

        protected BaseMediaManager(IDownloadManager downloadManager)
        {
            DownloadManager = downloadManager;
            // This hook makes downloads save to the same path
            // DownloadIfNeeded checks, so a finished file is found on the next call.
            DownloadManager.CollectionChanged += this.DownloadCollectionChanged;
            DownloadManager.PathNameForDownloadedFile += this.GetPathNameForDownloadedFile;
        }

        /// <summary>
        /// Returns the recorded path when there is one and otherwise falls back to GetPathFromUrl.
        /// Either way, the file is saved where the matching DownloadIfNeeded overload will look for
        /// it next time.
        /// </summary>
        private string GetPathNameForDownloadedFile(IDownloadFile file)
        {
            if (_requestedPaths.TryGetValue(file.Url, out var requestedPath))
                return requestedPath;
            return GetPathFromUrl(file.Url);
        }

        /// <summary>
        /// Only changes to the Status property are handled. PENDING and PAUSED raise nothing;
        /// RUNNING, COMPLETED, FAILED and CANCELED map to Downloading, Completed, Failed and
        /// Canceled.
        /// </summary>
        private void FilePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var downloadFile = (IDownloadFile)sender;

            if(e.PropertyName == nameof(IDownloadFile.Status))
            {
                switch (downloadFile.Status)
                {
                    case DownloadFileStatus.PENDING:
                        break;
                    case DownloadFileStatus.FAILED:
                        this.MediaStatusChanged?.Invoke(this, new MediaStatusEventArgs(downloadFile.Url, MediaStatus.Failed));
                        break;
                    case DownloadFileStatus.COMPLETED:
                        this.MediaStatusChanged?.Invoke(this, new MediaStatusEventArgs(downloadFile.Url, MediaStatus.Completed));
                        break;
                    case DownloadFileStatus.CANCELED:
                        this.MediaStatusChanged?.Invoke(this, new MediaStatusEventArgs(downloadFile.Url, MediaStatus.Canceled));
                        break;
                    case DownloadFileStatus.RUNNING:
                        this.MediaStatusChanged?.Invoke(this, new MediaStatusEventArgs(downloadFile.Url, MediaStatus.Downloading));
                        break;
                    case DownloadFileStatus.PAUSED:
                        break;
                }
            }
        }

        /// <summary>
        /// Worked case: if GetPath returns a non-empty path that Exists rejects, the URL is mapped
        /// to that path and the download starts. The path is returned at once, even though the file
        /// is not there yet. If GetPath returns empty, the download still starts but nothing is
        /// recorded, so the file saves to the URL-derived path and the caller receives an empty
        /// string.
        /// </summary>
        public string DownloadIfNeeded(string url, string root, string folder, string filename)
        {
            // Check if it already exists and is cached
            var path = GetPath(root, folder, filename);
            if (!string.IsNullOrEmpty(path))
            {
                if (!Exists(path))
                {
                    //if not it will start the download
                    _requestedPaths[url] = path;
                    Download(url);
                }
            }
            else
                //if not it will start the download
                Download(url);

            return path;
        }

        public string DownloadIfNeeded(string url)
        {
            // Anything other than an absolute http or https URL returns an empty string and starts
            // no download.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return string.Empty;

            // Check if it already exists and is cached
            var path = GetPathFromUrl(url);
            // Removing any path recorded by the folder-based overload makes the file save to the
            // same URL-derived path this method checks and returns.
            _requestedPaths.TryRemove(url, out _);
            if (!string.IsNullOrEmpty(path))
            {
                if (!Exists(path))
                    //if not it will start the download
                    Download(url);
            }
            else
                //if not it will start the download
                Download(url);

            return path;
        }

        /// <summary>
        /// Starts a download every time it is called, with no existence check, and raises
        /// Downloading right away. Later status changes arrive through FilePropertyChanged.
        /// </summary>
        public void Download(string url)
        {
            var fileToDownload = DownloadManager.CreateDownloadFile(url);

            DownloadManager.Start(fileToDownload, true);

            fileToDownload.PropertyChanged += this.FilePropertyChanged;

            this.MediaStatusChanged?.Invoke(this, new MediaStatusEventArgs(fileToDownload.Url, MediaStatus.Downloading));
        }

        private void DownloadCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// Clears the two fixed roots, "user" and "group", through the subclass's ClearPath.
        /// </summary>
        public void ClearAll()
        {
            ClearPath("user");
            ClearPath("group");
        }

        /// <summary>
        /// The base version performs no lookup and returns an empty string; subclasses may override
        /// it.
        /// </summary>
        public virtual string GetActualPathFromFile(string uri)
        {
            return string.Empty;
        }

        /// <summary>
        /// These are the storage hooks each subclass implements. Both DownloadIfNeeded overloads
        /// treat an empty path from GetPath or GetPathFromUrl as having no local location and
        /// download without an Exists check.
        /// </summary>
        protected abstract bool Exists(string path);
        protected abstract string GetPathFromUrl(string url);
        protected abstract string GetPath(string root, string fileName);
        protected abstract string GetPath(string root, string folder, string fileName);
        protected abstract void CopyStreamToPath(Stream sourceStream, string path);
        protected abstract void ClearPath(string root);
    }
}
