using Android.Content;

namespace JalreVo.Droid.Helpers
{
    public static class FilesHelper
    {
        /// <summary>
        /// Turns a file address into the path on disk. Anything that is not a file address is
        /// answered with its path part, which is all this host can resolve.
        /// </summary>
        public static string GetActualPathForFile(global::Android.Net.Uri uri, Context context)
        {
            return uri?.Path;
        }
    }
}
