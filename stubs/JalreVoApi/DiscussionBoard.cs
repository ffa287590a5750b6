// Stand-in for the JalreVo back end: an agreement's discussion board (its one board takes the agreement's id): its messages, text and picture messages, and the messages the agreement's state changes add.
namespace JalreVoApi
{
    /// <summary>
    /// One message; MessageType is Helpers/DiscussionBoardMessageType.cs (1 text, 2 text and
    /// picture, 3 status changed, 4 countered, 5 agreed).
    /// </summary>
    public class BoardMessage
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string DiscussionBoardId { get; set; }
        public int MessageType { get; set; }
        public string Message { get; set; }
        public string PictureAttached { get; set; }
        public string UserId { get; set; }
        public DateTimeOffset CreatedDate { get; set; } = DateTimeOffset.Now;
    }

    public static class DiscussionBoard
    {
        public static void Map(WebApplication app, Store store)
        {
            // Newest first: the app turns its list upside down, so the newest stands at the bottom.
            app.MapGet("/api/DiscussionBoard", (HttpRequest req) =>
                Agreements.WithAgreement(store, req, req.Query["discussionBoardId"], (agreement, user) =>
                    Server.Page(store.Messages.Where(m => m.DiscussionBoardId == agreement.Id).Reverse().Select(m => ToMessage(store, m)), req)));

            // Text in the query; a picture either as a URL in the query or as the multipart file
            // "Picture" with DiscussionBoardId and Text as form fields. The other members are told.
            app.MapPost("/api/DiscussionBoardMessages/AddMessage", async (HttpRequest req) =>
            {
                var upload = await Media.ReadUpload(req, "Picture");
                var form = req.HasFormContentType ? await req.ReadFormAsync() : null;
                string boardId = form?["DiscussionBoardId"].FirstOrDefault() ?? req.Query["DiscussionBoardId"];
                string text = (form?["Text"].FirstOrDefault() ?? req.Query["Text"].FirstOrDefault())?.Trim();
                string picture = req.Query["Picture"];
                return Agreements.WithAgreement(store, req, boardId, (agreement, user) =>
                {
                    if (upload != null)
                    {
                        picture = Media.Save(store, req, upload.Value.Bytes, upload.Value.Name);
                    }
                    if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(picture))
                    {
                        return Server.Error("A message needs a text or a picture.");
                    }
                    var message = Add(store, agreement, user, string.IsNullOrEmpty(picture) ? 1 : 2, text, picture);
                    agreement.MemberIds.Where(m => m != user.Id).ToList()
                        .ForEach(m => Activity.Notify(store, m, user, agreement.Id, $"Has added a Message to the Discussion Board of '{agreement.Name}'", 1));
                    return Results.Json(ToMessage(store, message));
                });
            });
        }

        /// <summary>
        /// The message a logged change of the agreement (AgreementLife.cs) leaves on its board:
        /// published and suspended change its status, agreed, countered with the reason; other
        /// changes leave none. Call it inside the store lock.
        /// </summary>
        internal static void OnChange(Store store, Agreement agreement, User user, int historyType, string reason)
        {
            var type = historyType switch { 12 or 16 => 3, 13 => 5, 9 => 4, _ => 0 };
            if (type != 0)
            {
                Add(store, agreement, user, type, reason, "");
            }
        }

        private static BoardMessage Add(Store store, Agreement agreement, User user, int type, string text, string picture)
        {
            // A text message's picture is empty, not null: the cell hides an empty picture.
            var message = new BoardMessage { DiscussionBoardId = agreement.Id, MessageType = type, Message = text ?? "", PictureAttached = picture ?? "", UserId = user.Id };
            store.Messages.Add(message);
            return message;
        }

        /// <summary>
        /// The shape of Models/Requests/DiscussionBoardMessage.cs; Path repeats the picture for the
        /// upload's answer (FileUploadResponseData).
        /// </summary>
        private static object ToMessage(Store store, BoardMessage message)
        {
            var user = store.FindUser(message.UserId);
            return new
            {
                message.Id,
                message.DiscussionBoardId,
                message.MessageType,
                message.Message,
                message.PictureAttached,
                Path = message.PictureAttached,
                message.CreatedDate,
                User = new { UserId = message.UserId, user?.Firstname, user?.Surname, user?.ProfilePicture },
            };
        }
    }
}
