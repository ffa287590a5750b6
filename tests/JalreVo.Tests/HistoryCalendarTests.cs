/*
 * Checks the History tab and the calendar through the text screen, then the server's date-range
 * and history queries over HTTP. Rows keeps only indented lines, which the screen uses for list
 * rows, so counts and indexes refer to rows alone. The calendar test sets start dates relative to
 * today and walks the daily, monthly and yearly views with next and previous.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using JalreVoApi;
using Xunit;
using static JalreVo.Tests.AgreementsTests;

namespace JalreVo.Tests
{
    /// <summary>
    /// The History tab and the calendar, on the text screen against the stand-in back end.
    /// </summary>
    public class HistoryCalendarTests
    {
        /// <summary>The rows of the visible list, as the screen prints them.</summary>
        private static string[] Rows(string screen) => screen.Split('\n').Where(l => l.StartsWith("  ")).ToArray();

        [Fact]
        public void TheHistoryTabListsTheChangedAgreementsNewestFirstAndOpensTheirLog()
        {
            using var host = SignedIn("Buy my bike", "Walk the dog", "Paint the fence");
            var store = StoreOf(host);
            var bob = new User { Email = "bob@x.example", Firstname = "Bob", Surname = "Roe" };
            store.Users.Add(bob);
            // Every agreement gets a second party, whose name then shows in the history rows.
            store.Agreements.ForEach(a => a.MemberIds.Add(bob.Id));

            host.Screen("tap Buy my bike");
            // Publishing gives an agreement a history entry; the third agreement is never
            // published and stays out of the list.
            host.Screen("tap " + AppResources.PublishButton);
            host.Screen("back");
            host.Screen("tap Walk the dog");
            host.Screen("tap " + AppResources.PublishButton);
            host.Screen("back");

            var rows = Rows(host.Screen("tap History"));
            // Newest first: the agreement published second is on top.
            Assert.Equal(2, rows.Length);
            Assert.Contains("Walk the dog", rows[0]);
            Assert.Contains("Buy my bike", rows[1]);
            Assert.Contains("Bob Roe", rows[0]);
            host.Screen("tap Sort");
            // Sorting by name puts the alphabetically first agreement on top.
            rows = Rows(host.Screen("answer " + AppResources.AgreementListSortByName));
            Assert.Contains("Buy my bike", rows[0]);

            var log = host.Screen("tap Buy my bike");
            Assert.Contains("== HistoryDetailsPage", log);
            // The log holds a single entry, the creator's publish.
            Assert.Contains("Ann Lee published the agreement", Rows(log).Single());
        }

        [Fact]
        public void TheCalendarShowsEachMonthDayAndYearsAgreements()
        {
            using var host = SignedIn("This month", "Next month", "Next year");
            var store = StoreOf(host);
            var today = DateTime.Today;
            // Start times at ten o'clock today, one month ahead and one year ahead.
            store.Agreements[0].StartDate = new DateTimeOffset(today.AddHours(10));
            store.Agreements[1].StartDate = new DateTimeOffset(today.AddMonths(1).AddHours(10));
            store.Agreements[2].StartDate = new DateTimeOffset(today.AddYears(1).AddHours(10));
            host.Screen("menu");

            var daily = host.Screen("tap " + AppResources.Calendar);
            Assert.Contains("== CalendarPage", daily);
            // The daily view heads with the month, year and day, and lists only today's agreement.
            Assert.Contains(today.ToString("MMMM yyyy") + ": " + today.Day + "\n", daily);
            Assert.Contains("This month", Rows(daily).Single());
            // Next moves one day, which has no rows, and previous comes back to today.
            Assert.Empty(Rows(host.Screen("tap next")));
            Assert.Contains("This month", Rows(host.Screen("tap previous")).Single());

            var monthly = host.Screen("tap " + AppResources.Monthly);
            Assert.Contains(today.ToString("MMMM yyyy"), monthly);
            Assert.Contains("This month", Rows(monthly).Single());
            var next = host.Screen("tap next");
            Assert.Contains(today.AddMonths(1).ToString("MMMM yyyy"), next);
            Assert.Contains("Next month", Rows(next).Single());
            host.Screen("tap previous");
            // Two previous steps from next month reach last month, which has none.
            Assert.Empty(Rows(host.Screen("tap previous")));

            // Returns to this month before switching to yearly, which must hold this year's
            // agreement but not next year's.
            host.Screen("tap next");
            var yearly = host.Screen("tap " + AppResources.Yearly);
            Assert.DoesNotContain("Next year", yearly);
            Assert.Contains("This month", yearly);
            next = host.Screen("tap next");
            Assert.Contains(today.AddYears(1).ToString("yyyy"), next);
            // The year ahead lists its agreement last and not this year's.
            Assert.Contains("Next year", Rows(next).Last());
            Assert.DoesNotContain("This month", next);

            // Daily, one day back from a month's first day shows the month before, once; next shows it again.
            host.Screen("tap " + AppResources.Daily);
            // Jumping to a month's first day makes previous cross into the month before.
            host.Screen("date day 2027-03-01");
            Assert.Contains("February 2027: ", host.Screen("tap previous"));
            Assert.Contains("March 2027: ", host.Screen("tap next"));
        }
        /// <summary>
        /// The range takes both its days and only the caller's agreements that are not deleted; the
        /// history only the caller's agreements that have a log; bad dates and no token are refused.
        /// </summary>
        [Fact]
        public void TheBackEndKeepsRangesAndHistoryToTheCallersAgreements()
        {
            using var host = SignedIn("First day", "Last day", "Next month", "Deleted", "Bob's");
            var store = StoreOf(host);
            var ann = store.Users[0];
            var bob = new User { Email = "bob@x.example", Firstname = "Bob", Surname = "Roe" };
            store.Users.Add(bob);
            // Start dates in order: the first day and the last hour of one month, the next month's
            // first day, and two mid-month days for the deleted agreement and the other user's.
            var days = new[] { new DateTime(2026, 3, 1), new DateTime(2026, 3, 31, 23, 0, 0), new DateTime(2026, 4, 1), new DateTime(2026, 3, 15), new DateTime(2026, 3, 15) };
            for (var i = 0; i < days.Length; i++)
            {
                store.Agreements[i].StartDate = new DateTimeOffset(days[i], TimeSpan.Zero);
            }
            // Status 5 on the agreement named Deleted; the range must leave it out.
            store.Agreements[3].Status = 5;
            // Hands the last agreement wholly to the other user, so the caller is neither creator
            // nor member.
            store.Agreements[4].CreatorId = bob.Id;
            store.Agreements[4].MemberIds[0] = bob.Id;
            // Only these two agreements get log entries, one by each user.
            store.Agreements[1].History.Add(new HistoryLog { Type = 12, UserId = ann.Id });
            store.Agreements[4].History.Add(new HistoryLog { Type = 12, UserId = bob.Id });
            using var client = new HttpClient { BaseAddress = new Uri(host.Server.Urls.First()) };
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + store.IssueToken(ann).Value);
            // Gets a JSON array from the path and reads one string field from each item.
            string[] Names(string path, string key) => JArray.Parse(client.GetStringAsync(path).Result).Select(r => (string)r[key]).ToArray();

            // The range keeps both the first day and a late hour of the last day, and drops the
            // next month, the deleted agreement and the other user's agreement.
            Assert.Equal(new[] { "First day", "Last day" }, Names("/api/Agreements/Filter?StartDate=2026-03-01&EndDate=2026-03-31&PageIndex=1&PageSize=20", "Name"));
            // History lists only the caller's agreement that has a log, not the other user's.
            Assert.Equal(new[] { "Last day" }, Names("/api/AgreementHistoryLogs/GetUserAgreementsHistory?PageIndex=1&PageSize=20", "Name"));
            // A start date that isn't a date is refused with BadRequest.
            Assert.Equal(HttpStatusCode.BadRequest, client.GetAsync("/api/Agreements/Filter?StartDate=March&EndDate=2026-03-31").Result.StatusCode);
            client.DefaultRequestHeaders.Remove("Authorization");
            // Without the Authorization header the history request is refused as Unauthorized.
            Assert.Equal(HttpStatusCode.Unauthorized, client.GetAsync("/api/AgreementHistoryLogs/GetUserAgreementsHistory?PageIndex=1&PageSize=20").Result.StatusCode);
        }
    }
}
