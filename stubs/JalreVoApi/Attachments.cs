// Stand-in for the JalreVo back end: an agreement's attachments (the briefcase): files posted as
// multipart and kept by Media.cs, text notes and places posted in the query; listed newest first
// and deleted by their id, with their file.
using System.Text.Json;

namespace JalreVoApi
{
    /// <summary>
    /// One attachment. Type is Helpers/AgreementAttachmentType.cs (1 File, 2 Audio, 3 PDF,
    /// 4 Picture, 5 Place, 6 Text); Name holds a file's name, a note's body or a place's
    /// coordinates as JSON; Path is a stored file's URL, FileId its key in Store.Files.
    /// </summary>
    public class AgreementAttachment
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public int Type { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string Path { get; set; }
        public string FileId { get; set; }
    }

    public static class Attachments
    {
        public static void Map(WebApplication app, Store store)
        {
            // The app's file uploader sends AgreementId, Text, Type and Name as form fields beside
            // the file; a note or a place comes with them in the query and an empty body.
            app.MapPost("/api/AgreementAttachments", async (HttpRequest req) =>
            {
                var upload = await Media.ReadUpload(req, "file");
                var form = req.HasFormContentType ? await req.ReadFormAsync() : null;
                string Field(string key) => form?[key].FirstOrDefault() ?? req.Query[key].FirstOrDefault();
                int.TryParse(Field("Type"), out var type);
                var attachment = new AgreementAttachment { Type = type, Text = Field("Text")?.Trim(), Name = Field("Name") };
                return Agreements.WithAgreement(store, req, Field("AgreementId"), (agreement, user) =>
                {
                    if (type < 1 || type > 6)
                    {
                        return Server.Error("Unknown attachment type.");
                    }
                    if (type <= 4 && (upload == null || upload.Value.Bytes.Length == 0))
                    {
                        return Server.Error("The file is missing.");
                    }
                    if (type == 6 && string.IsNullOrWhiteSpace(attachment.Name))
                    {
                        return Server.Error("The note is empty.");
                    }
                    if (type == 5 && !IsPlace(attachment.Name))
                    {
                        return Server.Error("The place has no coordinates.");
                    }
                    if (upload != null && type <= 4)
                    {
                        attachment.Path = Media.Save(store, req, upload.Value.Bytes, upload.Value.Name);
                        attachment.FileId = new Uri(attachment.Path).Segments[2].TrimEnd('/');
                        attachment.Name = upload.Value.Name;
                    }
                    agreement.Attachments.Add(attachment);
                    // Helpers/AgreementHistoryLogsType.cs: 7 an attachment added.
                    AgreementLife.Log(store, agreement, user, 7, $"added the attachment '{attachment.Text}'");
                    return Results.Json(ToJson(attachment, agreement));
                });
            });

            // The path id is the agreement's here; in the delete it is the attachment's.
            app.MapGet("/api/AgreementAttachments/{agreementId}", (string agreementId, HttpRequest req) =>
                Agreements.WithAgreement(store, req, agreementId, (agreement, user) =>
                    Server.Page(Enumerable.Reverse(agreement.Attachments).Select(a => ToJson(a, agreement)), req)));

            app.MapDelete("/api/AgreementAttachments/{id}", (string id, HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    var agreement = store.Agreements.FirstOrDefault(a => a.MemberIds.Contains(user.Id) && a.Attachments.Any(t => t.Id == id));
                    if (agreement == null)
                    {
                        return Server.Error("Attachment not found.", 404);
                    }
                    var attachment = agreement.Attachments.First(t => t.Id == id);
                    agreement.Attachments.Remove(attachment);
                    if (attachment.FileId != null)
                    {
                        store.Files.Remove(attachment.FileId);
                    }
                    return Results.Json(ToJson(attachment, agreement));
                }
            });
        }

        /// <summary>
        /// The shape of Models/Requests/AttachmentGetResponse.cs (and of Attachment.cs in the details).
        /// </summary>
        internal static object ToJson(AgreementAttachment attachment, Agreement agreement)
        {
            return new { attachment.Id, attachment.Type, attachment.Name, attachment.Text, attachment.Path, AgreementId = agreement.Id, AgreementName = agreement.Name };
        }

        /// <summary>
        /// A place is the JSON {"Latitude":..,"Longitude":..} that the place preview reads back.
        /// </summary>
        private static bool IsPlace(string json)
        {
            try
            {
                using var doc = JsonDocument.Parse(json ?? "");
                return doc.RootElement.TryGetProperty("Latitude", out var lat) && lat.ValueKind == JsonValueKind.Number
                    && doc.RootElement.TryGetProperty("Longitude", out var lng) && lng.ValueKind == JsonValueKind.Number;
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
