/*
 * Forwards each back-end call to the Refit client from the injected IApiService and returns the
 * raw HttpResponseMessage, so reading the status and body is left to the caller. Every call except
 * sign-in, social sign-in, registration, forgot password, reset password and confirm email passes
 * the current bearer token as its last argument. List calls that take no page size send the fixed
 * PageSize. Attachment files and discussion board pictures go instead as multipart through the
 * file uploader plugin, with the token as a header, and ReadUploadResponse turns the plugin's
 * status and body into a FileUploadResponseData or null.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Fusillade;
using Newtonsoft.Json;
using Plugin.FileUploader;
using Plugin.FileUploader.Abstractions;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Models.Requests;

namespace JalreVo.Services
{
    /// <summary>
    /// Back-end calls over IJalreVoApi. Every call is something the user asked for, so all go out
    /// with Priority.UserInitiated; errors are left to the callers' RunSafe.
    /// </summary>
    public class ApiManager : IApiManager
    {
        // Sent where the manager's method takes no page size; callers treat fewer than 20 items
        // as the last page.
        private const int PageSize = 20;

        /// <summary>
        /// The only state the class holds; it supplies a Refit client on each call rather than the
        /// manager keeping one.
        /// </summary>
        private readonly IApiService<IJalreVoApi> _jalreVoApi;

        /// <summary>
        /// The service is stored as given and first used on the first API call, not here.
        /// </summary>
        public ApiManager(IApiService<IJalreVoApi> jalreVoApi)
        {
            _jalreVoApi = jalreVoApi;
        }

        /// <summary>
        /// Evaluated on every access, so each call asks the service again; with ApiService this
        /// returns the client cached for the current base URL and this priority, building it only
        /// the first time.
        /// </summary>
        private IJalreVoApi Api => _jalreVoApi.GetApi(Priority.UserInitiated);

        // Read on every call, as it changes on login and logout; already holds "Bearer …".
        private static string Token => Settings.UserAuthBearerToken;

        /// <summary>
        /// This call and the six after it pass no token, because the user is not yet signed in when
        /// they are made.
        /// </summary>
        public Task<HttpResponseMessage> PostUserAuthentication(UserAuthRequest userAuthRequest) => Api.AuthenticateUser(userAuthRequest);

        public Task<HttpResponseMessage> PostAuthenticateFacebookUser(UserSocialAuthRequest userSocialAuthRequest) => Api.AuthenticateFacebookUser(userSocialAuthRequest);

        public Task<HttpResponseMessage> PostAuthenticateGoogleUser(UserSocialAuthRequest userSocialAuthRequest) => Api.AuthenticateGoogleUser(userSocialAuthRequest);

        public Task<HttpResponseMessage> PostAuthenticateGoogleAndroidUser(UserSocialAuthRequest userSocialAuthRequest) => Api.AuthenticateGoogleAndroidUser(userSocialAuthRequest);

        public Task<HttpResponseMessage> PostAuthenticateLinkedInUser(UserSocialAuthRequest userSocialAuthRequest) => Api.AuthenticateLinkedInUser(userSocialAuthRequest);

        public Task<HttpResponseMessage> PostRegisterUser(UserRegisterRequest userRegisterRequest) => Api.RegisterUser(userRegisterRequest);

        public Task<HttpResponseMessage> PostForgotPassword(ForgotPasswordPostRequest forgotPasswordPostRequest) => Api.ForgotPassword(forgotPasswordPostRequest);

        /// <summary>
        /// From here on almost every call appends Token, read fresh from Settings at the moment of
        /// the call.
        /// </summary>
        public Task<HttpResponseMessage> GetUserProfile() => Api.GetUserProfile(Token);

        public Task<HttpResponseMessage> PostUserProfile(UserProfilePostRequest userProfilePostRequest) => Api.PostUserProfile(userProfilePostRequest, Token);

        public Task<HttpResponseMessage> PostChangePassword(ChangePasswordRequest changePasswordPostRequest) => Api.PostChangePassword(changePasswordPostRequest, Token);

        /// <summary>
        /// The page size is fixed here; for example pageIndex 3 asks for the third block of 20
        /// agreements, in the given order and filtered by searchText.
        /// </summary>
        public Task<HttpResponseMessage> GetAgreements(string orderField, int orderDirection, string searchText, int pageIndex) => Api.GetAgreements(orderField, orderDirection, searchText, pageIndex, PageSize, Token);

        /// <summary>
        /// Unlike GetAgreements, the caller chooses the page size, and the two dates go to the API
        /// as the strings they are, unparsed.
        /// </summary>
        public Task<HttpResponseMessage> GetAgreementsByRange(int pageIndex, int pageSize, string startDate, string endDate) => Api.GetAgreementsByRange(pageIndex, pageSize, startDate, endDate, Token);

        public Task<HttpResponseMessage> GetAgreement(string agreementId) => Api.GetAgreement(agreementId, Token);

        public Task<HttpResponseMessage> PostAgreement(AgreementPostRequest agreementPostRequest) => Api.PostAgreement(agreementPostRequest, Token);

        public Task<HttpResponseMessage> PutAgreement(AgreementPostRequest agreementPostRequest, string agreementId) => Api.PutAgreement(agreementPostRequest, agreementId, Token);

        public Task<HttpResponseMessage> PostUserContact(string email, string firstname, string surname) => Api.PostUserContact(email, firstname, surname, Token);

        /// <summary>
        /// Same paging as GetAgreements: PageSize items per page, ordered by orderField and
        /// orderDirection.
        /// </summary>
        public Task<HttpResponseMessage> GetUserContacts(string orderField, int orderDirection, string searchText, int pageIndex) => Api.GetUserContacts(orderField, orderDirection, searchText, pageIndex, PageSize, Token);

        public Task<HttpResponseMessage> PostUserInviteToAgreement(string agreementId, string email, string firstname, string surname) => Api.PostUserInviteToAgreement(agreementId, email, firstname, surname, Token);

        /// <summary>
        /// Notifications and both invitation lists take the page size from the caller;
        /// ActivityPageViewModel passes 20.
        /// </summary>
        public Task<HttpResponseMessage> GetUserNotifications(int pageIndex, int pageSize) => Api.GetUserNotifications(pageIndex, pageSize, Token);

        public Task<HttpResponseMessage> GetUserMyInvitations(int pageIndex, int pageSize) => Api.GetUserMyInvitations(pageIndex, pageSize, Token);

        public Task<HttpResponseMessage> GetUserMyPendingInvitations(int pageIndex, int pageSize) => Api.GetUserMyPendingInvitations(pageIndex, pageSize, Token);

        /// <summary>
        /// userInviteStatus is the integer of a UserInviteStatus value, as ActivityPageViewModel
        /// casts it before calling.
        /// </summary>
        public Task<HttpResponseMessage> PostUserInviteStatus(string userInviteId, int userInviteStatus) => Api.PostUserInviteStatus(userInviteId, userInviteStatus, Token);

        public Task<HttpResponseMessage> PostMemberResponsabilities(UserResponsibilitiesPostRequest responsabilities) => Api.PostMemberResponsabilities(responsabilities, Token);

        public Task<HttpResponseMessage> GetAddons(int pageIndex, int pageSize) => Api.GetAddons(pageIndex, pageSize, Token);

        public Task<HttpResponseMessage> GetAddonById(string addonId) => Api.GetAddonById(addonId, Token);

        // The API takes the three values as one body object.
        public Task<HttpResponseMessage> PostAgreementAddon(string addonId, string agreementId, string answers) => Api.PostAgreementAddon(new PostAggrementAddOn(addonId, agreementId, answers), Token);

        /// <summary>
        /// Each delete forwards its id unchanged to the API method of the same name; nothing is
        /// checked here.
        /// </summary>
        public Task<HttpResponseMessage> DeleteAgreementAttachment(string agreementAddonId) => Api.DeleteAgreementAttachment(agreementAddonId, Token);

        public Task<HttpResponseMessage> DeleteAgreementAddOn(string agreementAddonId) => Api.DeleteAgreementAddOn(agreementAddonId, Token);

        public Task<HttpResponseMessage> DeleteAgrementAttachment(string agreementAttachmentId) => Api.DeleteAgrementAttachment(agreementAttachmentId, Token);

        public Task<HttpResponseMessage> PostUpdateSecretQuestion(SecretQuestionPostRequest secretQuestionPostRequest) => Api.PostUpdateSecretQuestion(secretQuestionPostRequest, Token);

        public Task<HttpResponseMessage> PostSuspendAgreement(string agreementId) => Api.PostSuspendAgreement(agreementId, Token);

        public Task<HttpResponseMessage> PostCounterAgreement(string agreementId, string reason) => Api.PostCounterAgreement(agreementId, reason, Token);

        public Task<HttpResponseMessage> PostAgreeAgreement(string agreementId) => Api.PostAgreeAgreement(agreementId, Token);

        public Task<HttpResponseMessage> PostDisagreeAgreement(string agreementId) => Api.PostDisagreeAgreement(agreementId, Token);

        public Task<HttpResponseMessage> PostAbandonAgreement(string agreementId) => Api.PostAbandonAgreement(agreementId, Token);

        /// <summary>
        /// isFavorite carries the state to set, not a toggle, so the caller sends the value it
        /// wants stored.
        /// </summary>
        public Task<HttpResponseMessage> PostFavoriteAgreement(string agreementId, bool isFavorite) => Api.PostFavoriteAgreement(agreementId, isFavorite, Token);

        public Task<HttpResponseMessage> PostDuplicateAgreement(string agreementId) => Api.PostDuplicateAgreement(agreementId, Token);

        public Task<HttpResponseMessage> DeleteAgreement(string agreementId) => Api.DeleteAgreement(agreementId, Token);

        public Task<HttpResponseMessage> GetUserAgreementsHistory(int pageIndex, int pageSize) => Api.GetUserAgreementsHistory(pageIndex, pageSize, Token);

        public Task<HttpResponseMessage> GetAgreementHistoryLogs(string agreementId, int pageIndex, int pageSize) => Api.GetAgreementHistoryLogs(agreementId, pageIndex, pageSize, Token);

        public Task<HttpResponseMessage> GetAgreementHistoryLogsDetails(string agreementHistoryLogId) => Api.GetAgreementHistoryLogsDetails(agreementHistoryLogId, Token);

        public Task<HttpResponseMessage> PostPublishAgreement(string agreementId) => Api.PostPublishAgreement(agreementId, Token);

        /// <summary>
        /// Files (File, Audio, PDF, Picture) are posted as multipart through the file uploader.
        /// A text note has no file: filePath holds the note body, and a place sends its
        /// coordinates' JSON; both go in the query string of the same route through Refit.
        /// Returns null when the server does not answer with success.
        /// </summary>
        public async Task<FileUploadResponseData> UploadAgrementAttachment(string agreementId, string name, AgreementAttachmentType type, string filePath, Coordinates coordinates = null)
        {
            // Text notes and places carry no file, so they take the Refit route; every other type
            // falls through to the multipart upload below.
            if (type == AgreementAttachmentType.Text || type == AgreementAttachmentType.Place)
            {
                // The route appends {location} straight after the Name value, so a place leaves
                // Name empty and the server receives exactly the coordinates' JSON there.
                var nameValue = type == AgreementAttachmentType.Text ? filePath : string.Empty;
                // Without coordinates location stays null, which is what a Text note gets unless
                // the caller passes any.
                var location = coordinates == null ? null : JsonConvert.SerializeObject(coordinates);
                // The attachment type travels as its integer value, and the caller's filePath only
                // reaches the request for a Text note, by way of nameValue.
                var response = await Api.UploadAgrementAttachment(agreementId, name, (int)type, nameValue, location, Token);

                // The body is read whatever the status; ReadUploadResponse parses it only for a
                // 2xx answer.
                return ReadUploadResponse((int)response.StatusCode, await response.Content.ReadAsStringAsync());
            }

            // Form fields sent beside the file. The caption goes in Text, while Name keeps only
            // the file's name, so "/data/files/photo.jpg" is sent as "photo.jpg".
            var parameters = new Dictionary<string, string>
            {
                { "AgreementId", agreementId },
                { "Text", name },
                { "Type", ((int)type).ToString() },
                { "Name", Path.GetFileName(filePath) }
            };
            // The uploader does not use the Refit client, so it needs the full URL, built from the
            // API base address and the upload route; the file goes in the multipart field "file".
            var uploadResponse = await CrossFileUploader.Current.UploadFileAsync(Config.JalreVoApiUrl + Config.UploadAggrementAttachment,
                new FilePathItem("file", filePath), AuthorizationHeaders(), parameters);

            // The plugin hands back a numeric status and the response body in Message; both go
            // through the same 2xx check as the Refit path.
            return ReadUploadResponse(uploadResponse.StatusCode, uploadResponse.Message);
        }

        public Task<HttpResponseMessage> GetAgreementAttachments(string agreementId, int pageIndex, int pageSize) => Api.GetAgreementAttachments(agreementId, pageIndex, pageSize, Token);

        public Task<HttpResponseMessage> GetDiscussionBoardMessages(string discussionBoardId, int pageIndex, int pageSize) => Api.GetDiscussionBoardMessages(discussionBoardId, pageIndex, pageSize, Token);

        public Task<HttpResponseMessage> GetSubscriptions() => Api.GetSubscriptions(Token);

        public Task<HttpResponseMessage> GetUsersSubscriptions() => Api.GetUsersSubscriptions(Token);

        public Task<HttpResponseMessage> GetUsersSubscriptionsLeft() => Api.GetUsersSubscriptionsLeft(Token);

        public Task<HttpResponseMessage> SubscribeCurrentUser(SubscribeUserRequest subscribeUserRequest) => Api.SubscribeCurrentUser(subscribeUserRequest, Token);

        public Task<HttpResponseMessage> GetMembershipForUser() => Api.GetMembershipForUser(Token);

        public Task<HttpResponseMessage> PostDiscussionBoardAddMessage(string discussionBoardId, string text, string picture) => Api.PostDiscussionBoardAddMessage(discussionBoardId, text, picture, Token);

        /// <summary>
        /// picture is a local image path, posted as multipart field "Picture" through the file
        /// uploader (the Refit route of the same name would only send the path as text).
        /// Returns null when the server does not answer with success.
        /// </summary>
        public async Task<FileUploadResponseData> PostDiscussionBoardAddImageMessage(string discussionBoardId, string text, string picture)
        {
            // Only the board id and the text go as form fields; the image travels as the file part
            // below.
            var parameters = new Dictionary<string, string>
            {
                { "DiscussionBoardId", discussionBoardId },
                { "Text", text }
            };
            // Same upload pattern as attachments, but to the discussion board image route and
            // under the field name "Picture".
            var uploadResponse = await CrossFileUploader.Current.UploadFileAsync(Config.JalreVoApiUrl + Config.UploadDiscussionBoardImageMessage,
                new FilePathItem("Picture", picture), AuthorizationHeaders(), parameters);

            // A non-2xx answer gives null, which the caller takes as a failed send.
            return ReadUploadResponse(uploadResponse.StatusCode, uploadResponse.Message);
        }

        public Task<HttpResponseMessage> GetSubscriptionLogs() => Api.GetSubscriptionLogs(Token);

        public Task<HttpResponseMessage> PostSubscriptionLogs(int subscriptionLogAction) => Api.PostSubscriptionLogs(subscriptionLogAction, Token);

        public Task<HttpResponseMessage> PostResetPassword(ResetPasswordPostRequest resetPassword) => Api.PostResetPassword(resetPassword);

        public Task<HttpResponseMessage> PostConfirmEmail(string userId, string code) => Api.PostConfirmEmail(userId, code);

        public Task<HttpResponseMessage> GetTimesheetAgreement(string agreementId) => Api.GetTimesheetAgreement(agreementId, Token);

        public Task<HttpResponseMessage> PostSetPassword(SetPasswordRequest setPasswordRequest) => Api.PostSetPassword(setPasswordRequest, Token);

        public Task<HttpResponseMessage> DeleteAgrementUser(string agreementId, string userEmail) => Api.DeleteAgrementUser(agreementId, userEmail, Token);

        /// <summary>
        /// Built fresh on each upload, so it carries whatever token Settings holds at that moment,
        /// under the app's authorization header name.
        /// </summary>
        private static Dictionary<string, string> AuthorizationHeaders()
        {
            return new Dictionary<string, string> { { AppConstants.AuthorizationHeader, Token } };
        }

        // Callers take a null result as a failed upload, so anything but a 2xx answer gives null.
        private static FileUploadResponseData ReadUploadResponse(int statusCode, string body)
        {
            // The status must fall within 200 to 299: 200 or 201 go on to be parsed, while 199,
            // 302, 401 or 500 give null.
            if (statusCode < 200 || statusCode > 299)
            {
                return null;
            }

            // Newtonsoft maps the body's fields onto Id and Path by name; any other fields in the
            // answer are dropped.
            return JsonConvert.DeserializeObject<FileUploadResponseData>(body);
        }
    }
}
