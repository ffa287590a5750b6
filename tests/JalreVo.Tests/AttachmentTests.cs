/*
 * Drives one agreement's add-ons page through the text screen to attach pictures, PDFs, notes,
 * places and audio, then reads the shared server store to check what was saved. Each UI test
 * starts from OnTheAddOns, which signs in, opens the agreement's edit view and returns the host
 * with the stored agreement, and disposes the host when done. The static device plugins are
 * pointed at temporary files or a position before the taps that read them, and reset afterwards so
 * later tests don't see them. Upload bypasses the pages and calls the app's API manager, so the
 * listing and preview tests start with attachments already saved. The last test posts raw HTTP
 * requests to check what the server refuses.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using JalreVo.Helpers;
using JalreVo.Services;
using JalreVoApi;
using Plugin.FilePicker;
using Plugin.Media;
using Xamarin.Forms;
using Xunit;
using static JalreVo.Tests.AgreementsTests;

namespace JalreVo.Tests
{
    /// <summary>
    /// An agreement's attachments: a picture, a PDF, a text note, a place and an audio clip are
    /// attached from the add-ons page, listed in the details and the briefcase, opened in their
    /// previews and deleted there, against the stand-in back end.
    /// </summary>
    public class AttachmentTests
    {
        /// <summary>Ann's agreement "Buy my bike", its add-ons page open.</summary>
        private static (AppHost Host, Agreement Agreement) OnTheAddOns()
        {
            // SignedIn and StoreOf come from AgreementsTests through the static using; the
            // signed-in user gets one agreement with this name.
            var host = SignedIn("Buy my bike");
            // The stand-in back end answers the place search too.
            Config.GooglePlacesApiUrl = Config.JalreVoApiUrl;
            // These three steps open the agreement, switch it to edit mode and pick the second
            // tile, the add-ons page every UI test here starts from.
            host.Screen("tap Buy my bike");
            host.Screen("tap Edit");
            host.Screen("item Tiles 2");
            // The store's first agreement is the object the server updates, so tests can read its
            // Attachments right after a UI action.
            return (host, StoreOf(host).Agreements[0]);
        }

        private static string TempFile(string name, string content)
        {
            // Each call gets a fresh folder under the temp directory, so files with the same name
            // in different tests don't overwrite each other, while the file name itself is kept
            // because the app stores it as the attachment's Name.
            var path = Path.Combine(Path.GetTempPath(), "jalrevo-tests", Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>Attaches through the app's own upload, as the add pages do.</summary>
        private static void Upload(AppHost host, Agreement agreement, string name, AgreementAttachmentType type, string body)
        {
            // The API manager comes from the running app's container, so the upload goes through
            // the same client the add pages use.
            var api = ((App)Application.Current).Container.Resolve<IApiManager>();
            // Runs the upload on a pool thread and blocks until it ends; place uploads carry fixed
            // coordinates, which the preview test later expects to see printed, and other types
            // send none. For pictures and audio the body is a file path.
            System.Threading.Tasks.Task.Run(() => api.UploadAgrementAttachment(agreement.Id, name, type, body,
                type == AgreementAttachmentType.Place ? new Models.Coordinates { Latitude = 40.78, Longitude = -73.97 } : null)).Wait();
        }

        [Fact]
        public void AttachAPictureAndAPdfAsStoredFiles()
        {
            var (host, agreement) = OnTheAddOns();
            using var _ = host;
            // The media and file pickers return these paths when the pages ask for a photo or a
            // PDF.
            CrossMedia.PhotoPath = TempFile("bike.png", "photo bytes");
            CrossFilePicker.FilePath = TempFile("contract.pdf", "%PDF-1.4");
            try
            {
                host.Screen("tap Picture");
                host.Screen("tap Add image");
                // Answers the picker's choice sheet with the pick-photo option; tapping Upload
                // then prompts for a caption, which the next answer gives.
                host.Screen("answer " + AppResources.PickPhoto);
                host.Screen("tap Upload");
                // The screen returned after the caption answer should show the success toast.
                Assert.Contains("(toast: Picture " + AppResources.Uploaded, host.Screen("answer Bike photo"));

                host.Screen("tap PDF");
                // Tapping the add button on the PDF page shows the picked file's name.
                Assert.Contains("contract.pdf", host.Screen("tap " + AppResources.AddPdf));
                host.Screen("tap Upload");
                // After the caption the app returns to the add-ons page.
                Assert.Contains("== AddAddOnsPage", host.Screen("answer Contract"));
            }
            finally
            {
                // Reset in finally, so a failed assert doesn't leave the picked paths set for
                // other tests.
                CrossMedia.PhotoPath = null;
                CrossFilePicker.FilePath = null;
            }

            var store = StoreOf(host);
            // Each attachment is compared as type code, caption and file name in upload order; the
            // file name comes from the picked path, not from the caption.
            Assert.Equal(new[] { (4, "Bike photo", "bike.png"), (1, "Contract", "contract.pdf") },
                agreement.Attachments.Select(a => (a.Type, a.Text, a.Name)));
            using var http = new HttpClient();
            // The stored Path is an address the test server serves; fetching it shows the uploaded
            // bytes are the picked file's content.
            Assert.Equal("photo bytes", http.GetStringAsync(agreement.Attachments[0].Path).Result);
            Assert.Equal("%PDF-1.4", http.GetStringAsync(agreement.Attachments[1].Path).Result);
        }

        [Fact]
        public void AttachATextNoteButNotAnEmptyOne()
        {
            var (host, agreement) = OnTheAddOns();
            using var _ = host;

            host.Screen("tap Text");
            // Saving an empty note shows the required-field alert, and nothing reaches the store.
            Assert.Contains(AppResources.FielTextRequired, host.Screen("tap Save"));
            Assert.Empty(agreement.Attachments);

            host.Screen("answer " + AppResources.OkAlertButton);
            host.Screen("type DescriptionEditor Ann keeps the lights");
            host.Screen("tap Save");
            Assert.Contains("(toast: Text " + AppResources.Uploaded, host.Screen("answer Lights note"));
            var note = Assert.Single(agreement.Attachments);
            // For a note, Name holds the note's own text and Text holds its caption.
            Assert.Equal((6, "Lights note", "Ann keeps the lights"), (note.Type, note.Text, note.Name));
        }

        [Fact]
        public void AttachAPlaceFoundBySearchOrWhereTheDeviceIs()
        {
            var (host, agreement) = OnTheAddOns();
            using var _ = host;

            host.Screen("tap Location");
            host.Screen("tap " + AppResources.AddPlace);
            // Typing into the first entry runs the place search, whose answer includes the place
            // tapped next.
            host.Screen("type entry 1 central");
            host.Screen("tap Central Park, New York, NY 10024, USA");
            // The first Save returns to the location page, showing the chosen place; the second
            // Save stores the attachment and prompts for its caption.
            Assert.Contains("Central Park", host.Screen("tap Save"));
            host.Screen("tap Save");
            Assert.Contains("(toast: Place " + AppResources.Uploaded, host.Screen("answer Meeting point"));

            // With no place searched, Save on the location page uses the device's current
            // position; the position is set only around these taps and put back to zero
            // afterwards.
            Plugin.Geolocator.CrossGeolocator.CurrentPosition = new Plugin.Geolocator.Abstractions.Position(18.4, -66.1);
            host.Screen("tap Location");
            host.Screen("tap Save");
            host.Screen("answer Here");
            Plugin.Geolocator.CrossGeolocator.CurrentPosition = new Plugin.Geolocator.Abstractions.Position(0, 0);

            // The expected coordinates are read from AddOns.Places rather than written out.
            var places = AddOns.Places.First(p => p.Name == "Central Park");
            // For a place, Name holds its coordinates as JSON with Latitude and Longitude; only
            // type code 5 rows are compared, the two places made above.
            Assert.Equal(new[] { ("Meeting point", $"{{\"Latitude\":{places.Latitude},\"Longitude\":{places.Longitude}}}"), ("Here", "{\"Latitude\":18.4,\"Longitude\":-66.1}") },
                agreement.Attachments.Where(a => a.Type == 5).Select(a => (a.Text, a.Name)));
        }

        [Fact]
        public void TheDetailsAndTheBriefcaseListTheAttachmentsGroupedByType()
        {
            var (host, agreement) = OnTheAddOns();
            using var _ = host;
            // Uploaded in the order place, text, audio; the audio body is a temporary file's path.
            Upload(host, agreement, "Meeting point", AgreementAttachmentType.Place, null);
            Upload(host, agreement, "Lights note", AgreementAttachmentType.Text, "Ann keeps the lights");
            Upload(host, agreement, "Voice", AgreementAttachmentType.Audio, TempFile("clip.wav", "RIFF"));

            var briefcase = host.Screen("tap Briefcase");
            // By default the briefcase lists them in reverse upload order: audio, text, then
            // place.
            Assert.Contains("[tap Voice] | [image ic_attachment_audio] | Voice | [tap Lights note] | [image ic_attachment_text] | Lights note | [tap Meeting point]", briefcase);
            host.Screen("tap Sort");
            // Sorting by type keeps audio first but puts the place before the text note, which
            // tells this order apart from the default.
            Assert.Contains("[tap Voice] | [image ic_attachment_audio] | Voice | [tap Meeting point] | [image ic_attachment_location] | Meeting point | [tap Lights note]",
                host.Screen("answer " + AppResources.AttachmentListSortByType));

            // Three backs return to the agreement's details page, whose attachments tab is opened
            // next.
            host.Screen("back");
            host.Screen("back");
            host.Screen("back");
            var details = host.Screen("tap ATTACHMENTS");
            // The details list numbers the attachments in upload order, unlike the briefcase.
            Assert.Contains("1. [tap] Meeting point\n  2. [tap] Lights note\n  3. [tap] Voice", details);
        }

        [Fact]
        public void ThePreviewsShowTheirContentAndDeleteOnTheBackEnd()
        {
            var (host, agreement) = OnTheAddOns();
            using var _ = host;
            // The upload order makes Attachments[1] the picture and Attachments[2] the PDF, the
            // indexes the assertions below rely on.
            Upload(host, agreement, "Lights note", AgreementAttachmentType.Text, "Ann keeps the lights");
            Upload(host, agreement, "Bike photo", AgreementAttachmentType.Picture, TempFile("bike.png", "photo"));
            Upload(host, agreement, "Contract", AgreementAttachmentType.File, TempFile("contract.pdf", "%PDF"));
            Upload(host, agreement, "Meeting point", AgreementAttachmentType.Place, null);
            host.Screen("tap Briefcase");

            Assert.Contains("Ann keeps the lights", host.Screen("tap Lights note"));
            host.Screen("back");
            // The place preview prints its map with the caption and the coordinates Upload sent.
            Assert.Contains("[map map] Meeting point (40.78, -73.97)", host.Screen("tap Meeting point"));
            host.Screen("back");
            host.Screen("tap Bike photo");
            // The screen text shows no image source, so the test takes the page's CachedImage
            // named "image" and compares its URI with the stored path.
            var image = (FFImageLoading.Forms.CachedImage)AppHost.CurrentPage.FindByName("image");
            Assert.Equal(agreement.Attachments[1].Path, ((UriImageSource)image.Source).Uri.ToString());
            host.Screen("back");
            host.Screen("tap Contract");
            // Download hands the PDF's stored path to the opener, which the screen reports.
            Assert.Contains("(opened " + agreement.Attachments[2].Path + ")", host.Screen("tap Download"));

            // Counts stored files before the delete, to check that deleting the attachment also
            // removes its file on the server.
            var files = StoreOf(host).Files.Count;
            // Delete on the PDF preview returns to the briefcase without that row.
            var briefcase = host.Screen("tap Delete");
            Assert.Contains("== BriefCasePage", briefcase);
            Assert.DoesNotContain("Contract", briefcase);
            Assert.Equal(new[] { "Lights note", "Bike photo", "Meeting point" }, agreement.Attachments.Select(a => a.Text));
            Assert.Equal(files - 1, StoreOf(host).Files.Count);
        }

        [Fact]
        public void ARecordedClipIsUploadedAndItsPreviewDownloadsItOnceAndPlaysItToTheEnd()
        {
            var (host, agreement) = OnTheAddOns();
            using var _ = host;
            host.Screen("tap Audio");
            host.Screen("tap " + AppResources.RecordAudio);
            // Long enough to be seen playing: the screen waits only for what is due within 250 ms.
            Thread.Sleep(1200);
            host.Screen("tap Stop");
            // Send uploads the recording and prompts for a caption.
            host.Screen("tap Send");
            Assert.Contains("== AddAddOnsPage", host.Screen("answer Voice"));
            var clip = agreement.Attachments.Single();
            // The server keeps the recording as a file keyed by the attachment's FileId; its first
            // four bytes must read RIFF.
            var recorded = StoreOf(host).Files[clip.FileId].Bytes;
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(recorded, 0, 4));
            // The path where the preview is expected to save the downloaded clip: the external
            // files folder, then media, the file id and a fixed file name.
            var local = Path.Combine(Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath, "media", clip.FileId, "ARS_recording.wav");
            host.Screen("tap Briefcase");
            host.Screen("tap Voice");

            // The preview's view model is read directly so the test can watch IsPlaying.
            var preview = (ViewModels.AddOnAttachmentPagesViewModel.AddOnAttachmentPreviewPagesViewModels.AudioPreviewPageViewModel)AppHost.CurrentPage.BindingContext;

            host.Screen("tap play");
            Assert.True(preview.IsPlaying);
            // By the time play has started, the clip is on disk at the local path with exactly the
            // stored bytes.
            Assert.Equal(recorded, File.ReadAllBytes(local));
            // Each poll calls the screen so pending work runs; SpinUntil returns false, failing
            // the assert, if playback hasn't stopped within five seconds.
            Assert.True(SpinWait.SpinUntil(() => host.Screen("show") != null && !preview.IsPlaying, TimeSpan.FromSeconds(5)));

            // Once downloaded, the clip plays from the files folder even when the server has lost it.
            StoreOf(host).Files.Clear();
            host.Screen("tap play");
            Assert.True(preview.IsPlaying);
            Assert.True(SpinWait.SpinUntil(() => host.Screen("show") != null && !preview.IsPlaying, TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void TheBackEndRefusesBadAttachmentsAndStrangers()
        {
            // Only signs in; this test talks to the API over HTTP and never opens a page.
            using var host = SignedIn("Buy my bike");
            var store = StoreOf(host);
            var agreement = store.Agreements[0];
            // A user who is not a party to the agreement.
            var stranger = new User { Email = "eve@x.example" };
            store.Users.Add(stranger);
            using var http = new HttpClient { BaseAddress = new Uri(Config.JalreVoApiUrl) };
            // Posts an attachment for the agreement with the given query, using the signed-in
            // token unless another is passed, and returns only the status code.
            HttpStatusCode Post(string query, string token = null)
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "/api/AgreementAttachments?AgreementId=" + agreement.Id + query);
                request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + (token ?? Settings.UserAuthToken));
                return http.SendAsync(request).Result.StatusCode;
            }

            // Refused in turn: a note whose text is a single space, a place with no coordinates, a
            // picture with no file, and a valid note from the stranger, which gets NotFound; none
            // of these adds an attachment.
            Assert.Equal(HttpStatusCode.BadRequest, Post("&Text=Empty&Type=6&Name=%20"));
            Assert.Equal(HttpStatusCode.BadRequest, Post("&Text=Nowhere&Type=5&Name=somewhere"));
            Assert.Equal(HttpStatusCode.BadRequest, Post("&Text=No file&Type=4&Name=x.png"));
            Assert.Equal(HttpStatusCode.NotFound, Post("&Text=Note&Type=6&Name=hi", store.IssueToken(stranger).Value));
            Assert.Empty(agreement.Attachments);

            // A valid note from the signed-in party succeeds, giving the stranger an attachment to
            // try deleting.
            Assert.Equal(HttpStatusCode.OK, Post("&Text=Note&Type=6&Name=hi"));
            var delete = new HttpRequestMessage(HttpMethod.Delete, "/api/AgreementAttachments/" + agreement.Attachments[0].Id);
            delete.Headers.TryAddWithoutValidation("Authorization", "Bearer " + store.IssueToken(stranger).Value);
            // The stranger's delete also gets NotFound, and the attachment stays.
            Assert.Equal(HttpStatusCode.NotFound, http.SendAsync(delete).Result.StatusCode);
            Assert.Single(agreement.Attachments);
        }
    }
}
