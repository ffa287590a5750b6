// Stand-in for the JalreVo back end: uploaded files, kept in memory and served back without auth
// (image loaders send no token) under {base}/media/{id}/{name}, the path shape the app's media cache expects.
using Microsoft.AspNetCore.StaticFiles;

namespace JalreVoApi
{
    public class StoredFile
    {
        public string Name { get; set; }
        public byte[] Bytes { get; set; }
    }

    public static class Media
    {
        /// <summary>
        /// Stores the file and answers its absolute URL, on the address the request came to, so the
        /// device can reach it. Call it inside the store lock.
        /// </summary>
        public static string Save(Store store, HttpRequest request, byte[] bytes, string name)
        {
            var id = Store.NewCode(8);
            // The extension stays, since the app guesses the type from it.
            name = Path.GetFileName(name ?? "");
            store.Files[id] = new StoredFile { Name = name.Length > 0 ? name : "file", Bytes = bytes };
            return $"{request.Scheme}://{request.Host}/media/{id}/{Uri.EscapeDataString(store.Files[id].Name)}";
        }

        /// <summary>
        /// The one file part of a multipart upload, or null when there is none.
        /// </summary>
        public static async Task<(string Name, byte[] Bytes)?> ReadUpload(HttpRequest request, string field)
        {
            if (!request.HasFormContentType)
            {
                return null;
            }
            var form = await request.ReadFormAsync();
            var file = form.Files[field] ?? form.Files.FirstOrDefault();
            if (file == null)
            {
                return null;
            }
            using var memory = new MemoryStream();
            await file.CopyToAsync(memory);
            return (file.FileName, memory.ToArray());
        }

        public static void Map(WebApplication app, Store store)
        {
            var types = new FileExtensionContentTypeProvider();
            app.MapGet("/media/{id}/{name}", (string id) =>
            {
                lock (store)
                {
                    if (!store.Files.TryGetValue(id, out var file))
                    {
                        return Results.NotFound();
                    }
                    return Results.Bytes(file.Bytes, types.TryGetContentType(file.Name, out var type) ? type : "application/octet-stream");
                }
            });
        }
    }
}
