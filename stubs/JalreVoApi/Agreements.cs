// Stand-in for the JalreVo back end: the signed-in user's agreements list (api.md §3.3 G1).
namespace JalreVoApi
{
    /// <summary>
    /// An agreement. MemberIds are its members' user ids, the creator's included; FavoriteIds the
    /// members who starred it, since a favourite is per user (api.md G1).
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
                    // OrderDirection 1 is ascending and 0 descending (api.md G1): newest first for Date.
                    var sorted = req.Query["OrderDirection"] == "1" ? mine.OrderBy(key) : mine.OrderByDescending(key);
                    return Server.Page(sorted.Select(a => ToRow(a, user, store)), req);
                }
            });
        }

        /// <summary>
        /// The shape of Models/Requests/AgreementGetResponse.cs, seen by the caller: IsOwner and
        /// IsFavorite are theirs, and Members names the other parties (its MembersWith).
        /// </summary>
        private static object ToRow(Agreement agreement, User user, Store store)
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
