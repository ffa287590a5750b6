using System;
using System.Linq;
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
            store.Agreements.ForEach(a => a.MemberIds.Add(bob.Id));

            host.Screen("tap Walk the dog");
            host.Screen("tap " + AppResources.PublishButton);
            host.Screen("back");
            host.Screen("tap Buy my bike");
            host.Screen("tap " + AppResources.PublishButton);
            host.Screen("back");

            var rows = Rows(host.Screen("tap History"));
            Assert.Equal(2, rows.Length);
            Assert.Contains("Buy my bike", rows[0]);
            Assert.Contains("Walk the dog", rows[1]);
            Assert.Contains("Bob Roe", rows[0]);

            var log = host.Screen("tap Buy my bike");
            Assert.Contains("== HistoryDetailsPage", log);
            Assert.Contains("Ann Lee published the agreement", Rows(log).Single());
        }

        [Fact]
        public void TheCalendarShowsEachMonthDayAndYearsAgreements()
        {
            using var host = SignedIn("This month", "Next month", "Next year");
            var store = StoreOf(host);
            var today = DateTime.Today;
            store.Agreements[0].StartDate = new DateTimeOffset(today.AddHours(10));
            store.Agreements[1].StartDate = new DateTimeOffset(today.AddMonths(1).AddHours(10));
            store.Agreements[2].StartDate = new DateTimeOffset(today.AddYears(1).AddHours(10));
            host.Screen("menu");

            var daily = host.Screen("tap " + AppResources.Calendar);
            Assert.Contains("== CalendarPage", daily);
            Assert.Contains(today.ToString("MMMM yyyy") + ": " + today.Day + "\n", daily);
            Assert.Contains("This month", Rows(daily).Single());
            Assert.Empty(Rows(host.Screen("tap next")));
            Assert.Contains("This month", Rows(host.Screen("tap previous")).Single());

            var monthly = host.Screen("tap " + AppResources.Monthly);
            Assert.Contains(today.ToString("MMMM yyyy"), monthly);
            Assert.Contains("This month", Rows(monthly).Single());
            var next = host.Screen("tap next");
            Assert.Contains(today.AddMonths(1).ToString("MMMM yyyy"), next);
            Assert.Contains("Next month", Rows(next).Single());
            host.Screen("tap previous");
            Assert.Empty(Rows(host.Screen("tap previous")));

            host.Screen("tap next");
            var yearly = host.Screen("tap " + AppResources.Yearly);
            Assert.DoesNotContain("Next year", yearly);
            Assert.Contains("This month", yearly);
            next = host.Screen("tap next");
            Assert.Contains(today.AddYears(1).ToString("yyyy"), next);
            Assert.Contains("Next year", Rows(next).Last());
            Assert.DoesNotContain("This month", next);
        }
    }
}
