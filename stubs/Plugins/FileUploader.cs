// Stand-in for Plugin.FileUploader (+ .Abstractions): written from the app's calls; not the real
// package. It really POSTs multipart/form-data to the URL it is given and returns the status code
// and body of the answer.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.FileUploader.Abstractions;

namespace Plugin.FileUploader.Abstractions
{
    public class FileBytesItem
    {
        public FileBytesItem(string fieldName, byte[] bytes, string name)
        {
            FieldName = fieldName;
            Bytes = bytes;
            Name = name;
        }

        public string FieldName { get; }

        public byte[] Bytes { get; }

        public string Name { get; }
    }

    public class FilePathItem
    {
        public FilePathItem(string fieldName, string path)
        {
            FieldName = fieldName;
            Path = path;
        }

        public string FieldName { get; }

        public string Path { get; }
    }

    public class FileUploadResponse
    {
        public FileUploadResponse(string message, int statusCode)
        {
            Message = message;
            StatusCode = statusCode;
        }

        public string Message { get; }

        public int StatusCode { get; }
    }

    /// <summary>
    /// Unlike the plug-in's IFileUploader, this interface has no FileUploadCompleted,
    /// FileUploadError or FileUploadProgress events, so no progress is reported and the outcome
    /// arrives only through the returned task.
    /// </summary>
    public interface IFileUploader
    {
        Task<FileUploadResponse> UploadFileAsync(string url, FileBytesItem fileItem, IDictionary<string, string> headers = null, IDictionary<string, string> parameters = null);

        Task<FileUploadResponse> UploadFileAsync(string url, FilePathItem fileItem, IDictionary<string, string> headers = null, IDictionary<string, string> parameters = null);
    }
}

namespace Plugin.FileUploader
{
    public static class CrossFileUploader
    {
        public static IFileUploader Current { get; } = new FileUploaderImplementation();
    }

    internal class FileUploaderImplementation : IFileUploader
    {
        private static readonly HttpClient Http = new HttpClient();

        public Task<FileUploadResponse> UploadFileAsync(string url, FileBytesItem fileItem, IDictionary<string, string> headers = null, IDictionary<string, string> parameters = null)
        {
            return Post(url, fileItem.FieldName, fileItem.Bytes, fileItem.Name, headers, parameters);
        }

        public Task<FileUploadResponse> UploadFileAsync(string url, FilePathItem fileItem, IDictionary<string, string> headers = null, IDictionary<string, string> parameters = null)
        {
            return Post(url, fileItem.FieldName, File.ReadAllBytes(fileItem.Path), Path.GetFileName(fileItem.Path), headers, parameters);
        }

        private static async Task<FileUploadResponse> Post(string url, string fieldName, byte[] bytes, string fileName, IDictionary<string, string> headers, IDictionary<string, string> parameters)
        {
            using (var content = new MultipartFormDataContent())
            using (var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = content })
            {
                foreach (var parameter in parameters ?? new Dictionary<string, string>())
                {
                    content.Add(new StringContent(parameter.Value ?? ""), parameter.Key);
                }
                content.Add(new ByteArrayContent(bytes ?? new byte[0]), fieldName, fileName);
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    // Without validation, as the app sends its stored "Bearer …" value verbatim.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using (var response = await Http.SendAsync(request))
                {
                    return new FileUploadResponse(await response.Content.ReadAsStringAsync(), (int)response.StatusCode);
                }
            }
        }
    }
}
