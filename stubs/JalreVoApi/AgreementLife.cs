// Stand-in for the JalreVo back end: an agreement's life (publish, agree, counter, leave, suspend), its history log and timesheet.
namespace JalreVoApi
{
    /// <summary>
    /// One change in an agreement's history log; Type is Helpers/AgreementHistoryLogsType.cs.
    /// </summary>
    public class HistoryLog
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public int Type { get; set; }
        public string Description { get; set; }
        public string UserId { get; set; }
        public DateTimeOffset CreatedDate { get; set; } = DateTimeOffset.Now;
    }

    public static class AgreementLife
    {
        // Helpers/AgreementStatus.cs and Helpers/AgreementUserStatus.cs.
        private const int Active = 1, Waiting = 2, Countered = 4, Drafted = 6, Suspended = 7;
        private const int Approved = 1, MemberCountered = 3, AwaitingSignature = 4;

        public static void Map(WebApplication app, Store store)
        {
            // The creator sends a draft or a countered agreement to its members, who all have to
            // sign it again; it needs two members.
            app.MapPost("/api/Agreements/{id}/Publish", (string id, HttpRequest req) =>
                Agreements.WithAgreement(store, req, id, (agreement, user) =>
                {
                    if (agreement.CreatorId != user.Id)
                    {
                        return Server.Error("Only the creator can publish the agreement.", 403);
                    }
                    if (agreement.Status != Drafted && agreement.Status != Countered)
                    {
                        return Server.Error("Only a draft or a countered agreement can be published.");
                    }
                    if (agreement.MemberIds.Count < 2)
                    {
                        return Server.Error("An agreement needs two members to be published.");
                    }
                    agreement.Status = Waiting;
                    agreement.MemberIds.ForEach(m => agreement.MemberStatus[m] = AwaitingSignature);
                    return Log(store, agreement, user, 12, "published the agreement");
                }));

            // A member awaiting their signature agrees; without a signature on file they are refused
            // (the app then opens the signature pad). The last to agree makes it active.
            app.MapPost("/api/UserAgreements/{id}/Agree", (string id, HttpRequest req) =>
                Agreements.WithAgreement(store, req, id, (agreement, user) =>
                {
                    if (agreement.Status != Waiting || agreement.StatusOf(user.Id) != AwaitingSignature)
                    {
                        return Server.Error("The agreement is not waiting for your signature.", 409);
                    }
                    if (string.IsNullOrEmpty(user.Signature))
                    {
                        return Server.Error("Signature required");
                    }
                    agreement.MemberStatus[user.Id] = Approved;
                    if (agreement.MemberIds.All(m => agreement.StatusOf(m) == Approved))
                    {
                        agreement.Status = Active;
                        agreement.ActivatedDate = DateTimeOffset.Now;
                    }
                    return Log(store, agreement, user, 13, "agreed");
                }));

            // A member awaiting their signature counters with a reason; the creator may publish again.
            app.MapPost("/api/UserAgreements/Counter", (HttpRequest req) =>
                Agreements.WithAgreement(store, req, req.Query["AgreementId"], (agreement, user) =>
                {
                    string reason = req.Query["Reason"];
                    if (string.IsNullOrWhiteSpace(reason))
                    {
                        return Server.Error("A reason is required.");
                    }
                    if (agreement.Status != Waiting || agreement.StatusOf(user.Id) != AwaitingSignature)
                    {
                        return Server.Error("The agreement is not waiting for your signature.", 409);
                    }
                    agreement.Status = Countered;
                    agreement.MemberStatus[user.Id] = MemberCountered;
                    return Log(store, agreement, user, 9, "countered: " + reason.Trim(), reason.Trim());
                }));

            // A member other than the creator disagrees and leaves the agreement.
            app.MapPost("/api/UserAgreements/{id}/Disagree", (string id, HttpRequest req) =>
                Agreements.WithAgreement(store, req, id, (agreement, user) =>
                {
                    if (agreement.CreatorId == user.Id)
                    {
                        return Server.Error("The creator cannot leave the agreement.");
                    }
                    agreement.MemberIds.Remove(user.Id);
                    agreement.MemberStatus.Remove(user.Id);
                    agreement.FavoriteIds.Remove(user.Id);
                    return Log(store, agreement, user, 14, "disagreed and left");
                }));

            app.MapPost("/api/Agreements/{id}/Suspend", (string id, HttpRequest req) =>
                Agreements.WithAgreement(store, req, id, (agreement, user) =>
                {
                    if (agreement.CreatorId != user.Id)
                    {
                        return Server.Error("Only the creator can suspend the agreement.", 403);
                    }
                    if (agreement.Status == Suspended)
                    {
                        return Server.Error("The agreement is already suspended.");
                    }
                    agreement.Status = Suspended;
                    return Log(store, agreement, user, 16, "suspended the agreement");
                }));

            // The log, newest first.
            app.MapGet("/api/AgreementHistoryLogs/{id}", (string id, HttpRequest req) =>
                Agreements.WithAgreement(store, req, id, (agreement, user) =>
                    Server.Page(Enumerable.Reverse(agreement.History).Select(h => ToEntry(store, agreement, h)), req)));

            app.MapGet("/api/AgreementHistoryLogs/GetByHistoryLog/{logId}", (string logId, HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    var agreement = store.Agreements.FirstOrDefault(a => a.MemberIds.Contains(user.Id) && a.History.Any(h => h.Id == logId));
                    return agreement == null ? Server.Error("History entry not found.", 404)
                        : Results.Json(ToEntry(store, agreement, agreement.History.First(h => h.Id == logId)));
                }
            });

            // Counted from the log: how long the agreement has run since it was first published,
            // its most active member, its counters, and how long each member took to answer it.
            app.MapGet("/api/Agreements/{id}/Timesheet", (string id, HttpRequest req) =>
                Agreements.WithAgreement(store, req, id, (agreement, user) =>
                {
                    var published = agreement.History.FirstOrDefault(h => h.Type == 12)?.CreatedDate;
                    var mostActive = agreement.History.GroupBy(h => h.UserId).OrderByDescending(g => g.Count()).FirstOrDefault()?.Key;
                    return Results.Json(new
                    {
                        AgreementSessionDuration = published == null ? "Not published" : Duration(DateTimeOffset.Now - published.Value),
                        Picture = store.FindUser(mostActive)?.ProfilePicture,
                        AddonsCount = agreement.Addons.Count,
                        DiscussionBoardMessagesCount = store.Messages.Count(m => m.DiscussionBoardId == agreement.Id),
                        CounteredCount = agreement.History.Count(h => h.Type == 9),
                        UsersAgreementResponsesTime = agreement.History
                            .Where(h => h.Type == 13 || h.Type == 9)
                            .Select(h => new
                            {
                                store.FindUser(h.UserId)?.ProfilePicture,
                                ResponseTime = Duration(h.CreatedDate - agreement.History.Last(p => p.Type == 12 && p.CreatedDate <= h.CreatedDate).CreatedDate),
                            })
                            .ToList(),
                    });
                }));
        }

        /// <summary>
        /// Adds the change to the agreement's log, told as "Ann Lee published the agreement", and
        /// answers with it. The change also leaves its message on the discussion board.
        /// </summary>
        internal static IResult Log(Store store, Agreement agreement, User user, int type, string what, string reason = null)
        {
            var entry = new HistoryLog { Type = type, UserId = user.Id, Description = NameOf(user) + " " + what };
            agreement.History.Add(entry);
            DiscussionBoard.OnChange(store, agreement, user, type, reason);
            return Results.Json(ToEntry(store, agreement, entry));
        }

        internal static string NameOf(User user) =>
            string.IsNullOrWhiteSpace($"{user?.Firstname}{user?.Surname}") ? user?.Email : $"{user.Firstname} {user.Surname}".Trim();

        /// <summary>The shape of Models/Requests/HistoryLogDetailsGetResponse.cs.</summary>
        private static object ToEntry(Store store, Agreement agreement, HistoryLog entry)
        {
            var user = store.FindUser(entry.UserId);
            return new
            {
                entry.Id,
                AgreementId = agreement.Id,
                entry.Type,
                AgreementHistoryLogType = entry.Type,
                entry.Description,
                CreatorUser = NameOf(user),
                CreatorUserId = entry.UserId,
                CreatorUserPicture = user?.ProfilePicture,
                entry.CreatedDate,
                agreement.Name,
                agreement.Status,
            };
        }

        private static string Duration(TimeSpan span) =>
            span.TotalDays >= 1 ? $"{(int)span.TotalDays} days" : span.TotalHours >= 1 ? $"{(int)span.TotalHours} h" : $"{(int)span.TotalMinutes} min";
    }
}
