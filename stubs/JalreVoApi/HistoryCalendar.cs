// Stand-in for the JalreVo back end: the history of the user's agreements and the calendar's agreements by date range.
using System.Globalization;

namespace JalreVoApi
{
    public static class HistoryCalendar
    {
        private const int Deleted = 5;

        public static void Map(WebApplication app, Store store)
        {
            // The caller's agreements that have a history log, the last changed first; each row
            // opens that agreement's log. The shape of Models/Requests/AgreementHistoryGetResponse.cs.
            app.MapGet("/api/AgreementHistoryLogs/GetUserAgreementsHistory", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    var rows = store.Agreements
                        .Where(a => a.Status != Deleted && a.MemberIds.Contains(user.Id) && a.History.Count > 0)
                        .OrderByDescending(a => a.History[a.History.Count - 1].CreatedDate)
                        .Select(a => new
                        {
                            AgreementId = a.Id,
                            a.Name,
                            a.Status,
                            a.Picture,
                            CreatorUser = AgreementLife.NameOf(store.FindUser(a.CreatorId)),
                            a.CreatedDate,
                            LastModifiedUser = AgreementLife.NameOf(store.FindUser(a.History[a.History.Count - 1].UserId)),
                            LastModifiedDate = a.History[a.History.Count - 1].CreatedDate,
                            Members = a.MemberIds.Where(id => id != user.Id).Select(store.FindUser).Where(u => u != null)
                                .Select(u => new { Name = AgreementLife.NameOf(u) }).ToList(),
                        });
                    return Server.Page(rows, req);
                }
            });

            // The caller's agreements that start within StartDate..EndDate (yyyy-MM-dd, both days
            // included), by start date.
            app.MapGet("/api/Agreements/Filter", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                if (!DateTime.TryParse(req.Query["StartDate"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var start)
                    || !DateTime.TryParse(req.Query["EndDate"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var end))
                {
                    return Server.Error("StartDate and EndDate must be dates.");
                }
                lock (store)
                {
                    var rows = store.Agreements
                        .Where(a => a.Status != Deleted && a.MemberIds.Contains(user.Id) && a.StartDate.Date >= start.Date && a.StartDate.Date <= end.Date)
                        .OrderBy(a => a.StartDate)
                        .Select(a => Agreements.ToRow(a, user, store));
                    return Server.Page(rows, req);
                }
            });
        }
    }
}
