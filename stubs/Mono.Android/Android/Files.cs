// Stand-in for Mono.Android (Java.IO.File, Android.Net.Uri): written from the app's calls in
// src/Droid; not the real binding. Java.IO holds File (and IOException, Media.cs) only: the app imports System.IO beside it.
using System;

namespace Java.IO
{
    /// <summary>A path on disk, with Java's answers (Delete removes only a file or an empty folder).</summary>
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(File parent, string child)
        {
            Path = parent == null ? child : System.IO.Path.Combine(parent.Path, child);
        }

        public File(string parent, string child)
        {
            Path = parent == null ? child : System.IO.Path.Combine(parent, child);
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);

        public bool IsDirectory => System.IO.Directory.Exists(Path);

        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);

        public bool Mkdirs()
        {
            if (Exists())
            {
                return false;
            }
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }

        public bool Delete()
        {
            try
            {
                if (System.IO.File.Exists(Path))
                {
                    System.IO.File.Delete(Path);
                    return true;
                }
                if (System.IO.Directory.Exists(Path))
                {
                    System.IO.Directory.Delete(Path, false);
                    return true;
                }
            }
            catch (System.IO.IOException)
            {
                // Java answers false for a folder that is not empty.
            }
            return false;
        }

        public override string ToString() => Path;
    }
}

namespace Android.Net
{
    /// <summary>An address split as Android's Uri.parse does: scheme, authority, decoded path.</summary>
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
            var rest = text;
            var colon = text.IndexOf(':');
            var firstDelimiter = text.IndexOfAny(new[] { '/', '?', '#' });
            if (colon > 0 && (firstDelimiter < 0 || colon < firstDelimiter))
            {
                Scheme = text.Substring(0, colon);
                rest = text.Substring(colon + 1);
            }
            if (rest.StartsWith("//"))
            {
                var end = rest.IndexOfAny(new[] { '/', '?', '#' }, 2);
                Host = end < 0 ? rest.Substring(2) : rest.Substring(2, end - 2);
                rest = end < 0 ? "" : rest.Substring(end);
            }
            var queryStart = rest.IndexOfAny(new[] { '?', '#' });
            var path = queryStart < 0 ? rest : rest.Substring(0, queryStart);
            Path = path.Length == 0 ? null : System.Uri.UnescapeDataString(path);
        }

        public string Scheme { get; }

        public string Host { get; }

        public string Path { get; }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public override string ToString() => text;
    }
}
