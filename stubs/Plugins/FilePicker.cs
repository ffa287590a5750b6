// Stand-in for Plugin.FilePicker (+ .Abstractions): written from the app's calls; not the real package.
// There is no file chooser: PickFile returns the file at CrossFilePicker.FilePath (set by a test, or
// by JALREVO_FILE), or null, as when the user cancels, while it is unset.
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string filePath)
        {
            FilePath = filePath;
            FileName = Path.GetFileName(filePath);
            DataArray = File.ReadAllBytes(filePath);
        }

        public string FilePath { get; }

        public string FileName { get; }

        public byte[] DataArray { get; }
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile();
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new FilePickerImplementation();

        /// <summary>
        /// The file the stand-in chooser hands back; null means the user cancelled. A user on the
        /// text screen names it in JALREVO_FILE.
        /// </summary>
        public static string FilePath { get; set; } = System.Environment.GetEnvironmentVariable("JALREVO_FILE");
    }

    internal class FilePickerImplementation : IFilePicker
    {
        public Task<FileData> PickFile()
        {
            return Task.Run(() => CrossFilePicker.FilePath == null ? null : new FileData(CrossFilePicker.FilePath));
        }
    }
}
