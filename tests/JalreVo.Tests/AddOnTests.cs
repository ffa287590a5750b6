using System.Linq;
using JalreVoApi;
using Xunit;
using static JalreVo.Tests.AgreementsTests;
using static JalreVo.Tests.CreateAgreementTests;

namespace JalreVo.Tests
{
    /// <summary>
    /// Adding add-ons to an agreement: the media items and tools offered, filling a tool in,
    /// editing it from the canvas and deleting it, against the stand-in back end.
    /// </summary>
    public class AddOnTests
    {
        [Fact]
        public void AMediaItemOpensItsPageForTheAgreement()
        {
            using var host = SignedIn("Buy my bike");
            var agreement = StoreOf(host).Agreements[0];

            Open(host, "CreateAgreementDetailsPage", "CreateAgreement", agreement);
            var offered = host.Screen("tap AddMedia");

            Assert.Contains("== AddAddOnsPage", offered);
            Assert.Contains(AppResources.AddOnsSuitcaseTitle, offered);
            Assert.DoesNotContain("Pinky challenge", offered);
            Assert.Contains("== AddTextPage", host.Screen("tap " + AppResources.AddOnsTextTitle));
        }
    }
}
