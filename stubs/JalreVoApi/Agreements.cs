// Stand-in for the JalreVo back end: the signed-in user's agreements: list, create, get one, update, duplicate, delete, favourite.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace JalreVoApi
{
    /// <summary>
    /// An agreement. MemberIds are its members' user ids, the creator's included; FavoriteIds the
    /// members who starred it, since a favourite is per user.
    /// </summary>
    public class Agreement
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string CreatorId { get; set; }
        public List<string> MemberIds { get; } = new List<string>();
        public List<string> FavoriteIds { get; } = new List<string>();
        public string Name { get; set; }
        public string Description { get; set; }
        public string Picture { get; set; }
        public DateTimeOffset StartDate { get; set; }
        public DateTimeOffset EndDate { get; set; }
        // Helpers/AgreementStatus.cs; a new agreement is a draft (6).
        public int Status { get; set; } = 6;
        // Each member's responsibilities in this agreement, by user id.
        public Dictionary<string, List<string>> Responsibilities { get; } = new Dictionary<string, List<string>>();
        // Each member's Helpers/AgreementUserStatus.cs value, by user id; 4 (awaiting signature) until they answer.
        public Dictionary<string, int> MemberStatus { get; } = new Dictionary<string, int>();
        public DateTimeOffset ActivatedDate { get; set; }
        public DateTimeOffset CreatedDate { get; set; } = DateTimeOffset.Now;
        // Its life's changes in order (AgreementLife.cs).
        public List<HistoryLog> History { get; } = new List<HistoryLog>();
        // The add-ons filled in for it (AddOns.cs).
        public List<AgreementAddon> Addons { get; } = new List<AgreementAddon>();
        // Its attachments in the order they came (Attachments.cs).
        public List<AgreementAttachment> Attachments { get; } = new List<AgreementAttachment>();

        public int StatusOf(string userId) => MemberStatus.TryGetValue(userId, out var status) ? status : 4;
    }

    public static class Agreements
    {
        private const int Deleted = 5;

        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/Agreements", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                string search = req.Query["SearchText"];
                lock (store)
                {
                    var mine = store.Agreements
                        .Where(a => a.Status != Deleted && a.MemberIds.Contains(user.Id))
                        .Where(a => string.IsNullOrEmpty(search) || (a.Name ?? "").Contains(search, StringComparison.OrdinalIgnoreCase));
                    // The sort menu sends Date, Status or Name; any other field sorts by name.
                    var field = (string)req.Query["OrderField"];
                    Func<Agreement, object> key = string.Equals(field, "Date", StringComparison.OrdinalIgnoreCase) ? a => a.StartDate
                        : string.Equals(field, "Status", StringComparison.OrdinalIgnoreCase) ? a => a.Status
                        : a => (a.Name ?? "").ToLowerInvariant();
                    // OrderDirection 1 is ascending and 0 descending: newest first for Date.
                    var sorted = req.Query["OrderDirection"] == "1" ? mine.OrderBy(key) : mine.OrderByDescending(key);
                    return Server.Page(sorted.Select(a => ToRow(a, user, store)), req);
                }
            });

            // Create: a draft owned by the caller, who is its first member.
            app.MapPost("/api/Agreements", async (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                var body = await Server.ReadBody(req);
                if (string.IsNullOrWhiteSpace(body.Str("Name")))
                {
                    return Server.Error("The name is required.");
                }
                DateTimeOffset.TryParse(body.Str("StartDate"), out var start);
                DateTimeOffset.TryParse(body.Str("EndDate"), out var end);
                var agreement = new Agreement { CreatorId = user.Id, Name = body.Str("Name"), Description = body.Str("Description"), StartDate = start, EndDate = end };
                agreement.MemberIds.Add(user.Id);
                lock (store)
                {
                    store.Agreements.Add(agreement);
                    return Results.Json(ToDetails(agreement, user, store));
                }
            });

            app.MapGet("/api/Agreements/{id}", (string id, HttpRequest req) =>
                WithAgreement(store, req, id, (agreement, user) => Results.Json(ToDetails(agreement, user, store))));

            // Only the creator changes the basic settings: name, description and dates.
            app.MapPut("/api/Agreements/{id}", async (string id, HttpRequest req) =>
            {
                var body = await Server.ReadBody(req);
                return WithAgreement(store, req, id, (agreement, user) =>
                {
                    if (agreement.CreatorId != user.Id)
                    {
                        return Server.Error("Only the creator can change the agreement.", 403);
                    }
                    if (string.IsNullOrWhiteSpace(body.Str("Name")))
                    {
                        return Server.Error("The name is required.");
                    }
                    agreement.Name = body.Str("Name");
                    agreement.Description = body.Str("Description");
                    if (DateTimeOffset.TryParse(body.Str("StartDate"), out var start))
                    {
                        agreement.StartDate = start;
                    }
                    if (DateTimeOffset.TryParse(body.Str("EndDate"), out var end))
                    {
                        agreement.EndDate = end;
                    }
                    return Results.Json(ToDetails(agreement, user, store));
                });
            });

            // A copy is a new draft of the caller's, with the same terms and members.
            app.MapPost("/api/Agreements/{id}/Duplicate", (string id, HttpRequest req) =>
                WithAgreement(store, req, id, (agreement, user) =>
                {
                    var copy = new Agreement
                    {
                        CreatorId = user.Id,
                        Name = "Copy of " + agreement.Name,
                        Description = agreement.Description,
                        Picture = agreement.Picture,
                        StartDate = agreement.StartDate,
                        EndDate = agreement.EndDate,
                    };
                    copy.MemberIds.AddRange(agreement.MemberIds);
                    store.Agreements.Add(copy);
                    return Results.Json(ToDetails(copy, user, store));
                }));

            // Only the creator deletes; the agreement stays stored as Deleted and leaves every list.
            app.MapDelete("/api/Agreements/{id}", (string id, HttpRequest req) =>
                WithAgreement(store, req, id, (agreement, user) =>
                {
                    if (agreement.CreatorId != user.Id)
                    {
                        return Server.Error("Only the creator can delete the agreement.", 403);
                    }
                    agreement.Status = Deleted;
                    return Results.Json(new { agreement.Id });
                }));

            // The app writes the bool into the path as True or False.
            app.MapPost("/api/UserAgreements/{id}/SetFavorite/{isFavorite}", (string id, string isFavorite, HttpRequest req) =>
                WithAgreement(store, req, id, (agreement, user) =>
                {
                    if (!bool.TryParse(isFavorite, out var favorite))
                    {
                        return Server.Error("isFavorite must be True or False.");
                    }
                    agreement.FavoriteIds.Remove(user.Id);
                    if (favorite)
                    {
                        agreement.FavoriteIds.Add(user.Id);
                    }
                    return Results.Json(ToRow(agreement, user, store));
                }));
        }

        /// <summary>
        /// Runs the action inside the store lock on one of the caller's agreements: 401 without a
        /// valid token, 404 for an unknown or deleted agreement or one the caller is no member of.
        /// </summary>
        internal static IResult WithAgreement(Store store, HttpRequest req, string id, Func<Agreement, User, IResult> action)
        {
            var user = store.Authorize(req);
            if (user == null)
            {
                return Server.Unauthorized();
            }
            lock (store)
            {
                var agreement = store.Agreements.FirstOrDefault(a => a.Id == id && a.Status != Deleted && a.MemberIds.Contains(user.Id));
                return agreement == null ? Server.Error("Agreement not found.", 404) : action(agreement, user);
            }
        }

        /// <summary>
        /// The shape of Models/Requests/UserAgreementDetailsGetResponse.cs: the creator and members as
        /// profiles, and the lists the details page counts, never null. The one public board (type 1) takes the agreement's id.
        /// </summary>
        internal static object ToDetails(Agreement agreement, User user, Store store)
        {
            return new
            {
                agreement.Id,
                agreement.Name,
                agreement.Description,
                agreement.Picture,
                agreement.StartDate,
                agreement.EndDate,
                agreement.Status,
                agreement.ActivatedDate,
                IsOwner = agreement.CreatorId == user.Id,
                Creator = store.FindUser(agreement.CreatorId)?.ToProfile(),
                Members = agreement.MemberIds.Select(store.FindUser).Where(u => u != null).Select(u => ToMember(agreement, u.Id, u.ToProfile(store), agreement.StatusOf(u.Id)))
                    .Concat(store.Invites.Where(i => i.AgreementId == agreement.Id && i.Status == 0).Select(i => ToMember(agreement, i, store)))
                    .ToList(),
                agreement.Addons,
                Attachments = agreement.Attachments.Select(a => Attachments.ToJson(a, agreement)).ToList(),
                DiscussionBoards = new[] { new { DiscussionBoardId = agreement.Id, DiscussionBoardType = 1, AgreementId = agreement.Id } },
            };
        }

        /// <summary>
        /// A party in the details: the profile with this agreement's responsibilities, its status
        /// (Helpers/AgreementUserStatus.cs: 4 awaiting signature, 7 pending invite) and
        /// UserAgreementId, which is "agreement id:member key" so the responsibilities route finds both.
        /// </summary>
        private static JsonNode ToMember(Agreement agreement, string key, object profile, int status)
        {
            var member = JsonSerializer.SerializeToNode(profile).AsObject();
            member["UserAgreementId"] = agreement.Id + ":" + key;
            member["UserAgreementStatus"] = status;
            member["Responsibilities"] = JsonSerializer.SerializeToNode(agreement.Responsibilities.TryGetValue(key, out var list) ? list : new List<string>());
            return member;
        }

        /// <summary>
        /// An invitee who has not answered: their profile if they are registered, else the names
        /// given (kept in the inviter's contacts), with the invite's id as a placeholder user id and
        /// no country ([PENDING] in the app).
        /// </summary>
        private static JsonNode ToMember(Agreement agreement, Invite invite, Store store)
        {
            var user = store.FindByEmail(invite.Email);
            var key = Members.KeyOf(invite, store);
            if (user != null)
            {
                return ToMember(agreement, key, user.ToProfile(store), 7);
            }
            var contact = Members.Contact(store, invite.InviterId, invite.Email);
            var profile = new { UserId = key, Username = invite.Email, invite.Email, contact?.Firstname, contact?.Surname, ActiveBonds = new string[0] };
            return ToMember(agreement, key, profile, 7);
        }

        /// <summary>
        /// The shape of Models/Requests/AgreementGetResponse.cs, seen by the caller: IsOwner and
        /// IsFavorite are theirs, and Members names the other parties (its MembersWith).
        /// </summary>
        internal static object ToRow(Agreement agreement, User user, Store store)
        {
            return new
            {
                agreement.Id,
                agreement.Name,
                agreement.Description,
                agreement.Picture,
                agreement.StartDate,
                agreement.EndDate,
                agreement.Status,
                IsOwner = agreement.CreatorId == user.Id,
                IsFavorite = agreement.FavoriteIds.Contains(user.Id),
                Members = agreement.MemberIds
                    .Where(id => id != user.Id)
                    .Select(store.FindUser)
                    .Where(u => u != null)
                    .Select(u => new { Name = $"{u.Firstname} {u.Surname}" })
                    .ToList(),
            };
        }
    }
}
