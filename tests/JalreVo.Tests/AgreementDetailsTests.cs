using System;
using System.Linq;
using JalreVo.ViewModels;
using JalreVoApi;
using Xunit;
using static JalreVo.Tests.AgreementsTests;

namespace JalreVo.Tests
{
    /// <summary>
    /// An agreement's details and its life (publish, agree, counter, leave, suspend), its history
    /// log and timesheet, on the text screen against the stand-in back end.
    /// </summary>
    public class AgreementDetailsTests
    {
        [Fact]
        public void TappingARowALinkOrAPushOpensTheAgreementsDetails()
        {
            using var host = SignedIn("Buy my bike", "Walk the dog");
            var store = StoreOf(host);
            store.Agreements[0].Description = "Ann sells her bike";
            store.Agreements[1].Description = "Ann walks the dog";

            var shown = host.Screen("tap Buy my bike");
            Assert.Contains("== AgreementDetailsPage", shown);
            Assert.Contains("Ann sells her bike", shown);
            Assert.Contains("DRAFTED", shown);
            Assert.Contains("== AgreementCanvasPage", host.Screen("tap Edit"));

            Assert.Contains("Ann walks the dog", host.Screen($"link https://app.jalrevo.example/agreementDetails/{store.Agreements[1].Id}"));
            shown = host.Screen($"pushopen type=agreements agreement_id={store.Agreements[0].Id}");
            Assert.Contains("== AgreementDetailsPage", shown);
            Assert.Contains("Ann sells her bike", shown);
        }
    }
}
