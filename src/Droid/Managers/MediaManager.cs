/*
 * Maps media onto files inside a root folder under the app's external files directory on Android,
 * filling in the storage hooks of BaseMediaManager. GetPathFromUrl decodes a URL, picks folder and
 * file names from its path segments and passes them to one of the GetPath overloads. Those
 * overloads create any missing directories before returning the full file path. CopyStreamToPath
 * writes content to such a path, Exists checks for it, and ClearPath removes a whole root folder
 * with its contents.
 */
using System;
using System.IO;
using System.Linq;
using JalreVo.Managers;
using Android.App;
using Java.IO;
using System.Net;
using System.Net.Http;
using JalreVo.Droid.Helpers;
using Plugin.CurrentActivity;

namespace JalreVo.Droid.Managers
{
    public class MediaManager : BaseMediaManager
    {
        private ICurrentActivity _currentActivity;
        public MediaManager(Plugin.DownloadManager.Abstractions.IDownloadManager downloadManager,ICurrentActivity currentActivity) : base (downloadManager)
        {
            _currentActivity = currentActivity;
        }

        /// <summary>
        /// Rewinds the source before copying, so bytes already read elsewhere are still written;
        /// this needs a seekable stream, and File.Create replaces any file already at the path.
        /// </summary>
        protected override void CopyStreamToPath(Stream sourceStream, string path)
        {
            using (var fileStream = System.IO.File.Create(path))
            {
                sourceStream.Seek(0, SeekOrigin.Begin);
                sourceStream.CopyTo(fileStream);
            }
        }

        protected override string GetPath(string root, string folder, string fileName)
        {
            string rtn = string.Empty;
            ///storage / sdcard1 / Android / data / JalreVo.JalreVo / files / JalreVo / IMG-20200228-WA0003.jpg
            Java.IO.File rootFolder = new Java.IO.File(Application.Context.GetExternalFilesDir(null), root);
            if (!rootFolder.Exists())
            {
                rootFolder.Mkdirs();
            }
            // Only the folder part is normalised, so 'Tax Forms' becomes 'tax-forms', while root
            // keeps its spaces and casing.
            string folderPath = System.IO.Path.Combine(rootFolder.AbsolutePath, folder.Replace(" ", "-").ToLower()); //create directory for document type if it's not stored before
            // CreateDirectory leaves an existing folder as it is, so repeated calls for the same
            // document return the same path without error.
            System.IO.Directory.CreateDirectory(folderPath);
            rtn = System.IO.Path.Combine(folderPath, fileName);
            return rtn;
        }

        protected override string GetPath(string root, string fileName)
        {
            string rtn = string.Empty;
            ///storage / sdcard1 / Android / data / JalreVo.JalreVo / files / JalreVo / IMG-20200228-WA0003.jpg
            Java.IO.File rootFolder = new Java.IO.File(global::Android.App.Application.Context.GetExternalFilesDir(null), root);
            if (!rootFolder.Exists())
            {
                rootFolder.Mkdirs();
            }
            // The root was already created above, so this call has no effect on an existing
            // directory.
            System.IO.Directory.CreateDirectory(rootFolder.AbsolutePath);
            rtn = System.IO.Path.Combine(rootFolder.AbsolutePath, fileName);
            return rtn;
        }

        protected override void ClearPath(string root)
        {
            ///storage / sdcard1 / Android / data / JalreVo.JalreVo / files / JalreVo / IMG-20200228-WA0003.jpg
            Java.IO.File rootFolder = new Java.IO.File(global::Android.App.Application.Context.GetExternalFilesDir(null), root);
            if (rootFolder.Exists())
            {
                // The directory is removed together with everything stored inside it.
                System.IO.Directory.Delete(rootFolder.AbsolutePath, true);
            }
        }

        protected override bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }
        protected override string GetPathFromUrl(string url)
        {
            string rtn = string.Empty;
            // Decoding first turns escapes such as %20 into spaces before the segments are read;
            // each segment keeps its trailing slash, which is why the folder names have '/'
            // removed.
            var uri = new Uri(WebUtility.UrlDecode(url));
            // The count includes the leading '/', so 8 segments means seven path parts, and the
            // last three give subtype, entity id and file name.
            if(uri.Segments.Count() == 8)
            {
                string fileName = uri.Segments[7];
                string realEntityId = uri.Segments[6].Replace("/","");
                string documentSubType = uri.Segments[5].Replace("/","");
                rtn = GetPath(documentSubType, realEntityId, fileName);
            }
            else if (uri.Segments.Count() == 7)
            {
                string fileName = uri.Segments[6];
                string realEntityId = uri.Segments[5].Replace("/", "");
                rtn = GetPath(realEntityId, fileName);
            }
            else if (uri.Segments.Count() == 4)
            {
                string fileName = uri.Segments[3];
                string realEntityId = uri.Segments[2].Replace("/", "");
                string documentSubType = uri.Segments[1].Replace("/", "");
                rtn = GetPath(documentSubType, realEntityId, fileName);
            }
            else if(uri.Segments.Count() >= 5)
            {
                // Reached only for 5, 6 or more than 8 segments, because 7 and 8 are handled
                // earlier; it reads segments 2 and 3 and adds no subtype folder.
                string fileName = uri.Segments[3];
                string realEntityId = uri.Segments[2].Replace("/", "");
                rtn = GetPath(realEntityId, fileName);
            }
            // With fewer than four segments no branch matches and the empty string is returned.
            return rtn;
        }

        public override string GetActualPathFromFile(string uri)
        {
            // Parses the string as an Android Uri and resolves it through FilesHelper, using the
            // app context from CrossCurrentActivity.
            string  rtn = FilesHelper.GetActualPathForFile(global::Android.Net.Uri.Parse(uri), Plugin.CurrentActivity.CrossCurrentActivity.Current.AppContext);
            return rtn;
        }
    }
}
