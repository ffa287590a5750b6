/*
 * Contract for fetching remote media to local paths and converting file URIs to paths. Download
 * progress is reported through a status-changed event.
 */
using System;

namespace JalreVo.Managers
{
    public interface IMediaManager
    {
        event EventHandler<MediaStatusEventArgs> MediaStatusChanged;
        string DownloadIfNeeded(string url);
        void ClearAll();
        string DownloadIfNeeded(string url, string root, string folder, string path);
        string GetActualPathFromFile(string uri);
    }
}
