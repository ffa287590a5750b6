/*
 * Declares the HTTP contract that Refit turns into a client for the backend API: authentication,
 * account, profile, agreements, invites, contacts, notifications, addons, attachments, discussion
 * boards, subscriptions and membership. Each call builds a request from its attribute's verb and
 * route template plus its arguments, then sends it. Every method except
 * PostDiscussionBoardAddImageMessage returns the raw HttpResponseMessage, so status checks and
 * JSON reading fall to the caller. The login, registration, password-recovery and
 * email-confirmation calls send no Authorization header, while the rest take the token string as
 * their last argument.
 */
using Refit;
using System.Net.Http;
using System.Threading.Tasks;
using JalreVo.Models;
using JalreVo.Models.Requests;

namespace JalreVo.Services
{
    /// <summary>
    /// This header attribute sits on the interface, so it is declared for every method below,
    /// including the GETs and DELETEs that carry no body.
    /// </summary>
    [Headers("Content-Type: application/json")]
    public interface IJalreVoApi
    {
        /// <summary>
        /// Credential login; the response is returned unread, so the caller must pull the token out
        /// of it before making any call that needs an Authorization argument.
        /// </summary>
        [Post("/api/Auth/Token")]
        Task<HttpResponseMessage> AuthenticateUser([Body] UserAuthRequest userAuthRequest);

        /// <summary>
        /// The social-login endpoints below all share the UserSocialAuthRequest body and differ
        /// only in route.
        /// </summary>
        [Post("/api/Auth/FacebookLogin")]
        Task<HttpResponseMessage> AuthenticateFacebookUser([Body]UserSocialAuthRequest userSocialAuthRequest);

        [Post("/api/Auth/GoogleLogin")]
        Task<HttpResponseMessage> AuthenticateGoogleUser([Body]UserSocialAuthRequest userSocialAuthRequest);

        [Post("/api/Auth/GoogleAndroidLogin")]
        Task<HttpResponseMessage> AuthenticateGoogleAndroidUser([Body] UserSocialAuthRequest userSocialAuthRequest);

        [Post("/api/Auth/LinkedInLogin")]
        Task<HttpResponseMessage> AuthenticateLinkedInUser([Body] UserSocialAuthRequest userSocialAuthRequest);

        /// <summary>
        /// Account creation is the only POST to the bare /api/Account route; it sends no token.
        /// </summary>
        [Post("/api/Account")]
        Task<HttpResponseMessage> RegisterUser([Body] UserRegisterRequest userRegisterRequest);

        [Post("/api/Account/ForgotPassword")]
        Task<HttpResponseMessage> ForgotPassword([Body] ForgotPasswordPostRequest forgotPasswordPostRequest);

        /// <summary>
        /// The token string is copied into the Authorization header as given, so any scheme prefix
        /// must already be part of the value.
        /// </summary>
        [Get("/api/UserProfile")]
        Task<HttpResponseMessage> GetUserProfile([Header("Authorization")] string token);

        [Post("/api/UserProfile")]
        Task<HttpResponseMessage> PostUserProfile([Body] UserProfilePostRequest userProfilePostRequest, [Header("Authorization")] string token);

        [Post("/api/Account/ChangePassword")]
        Task<HttpResponseMessage> PostChangePassword([Body] ChangePasswordRequest changePasswordPostRequest, [Header("Authorization")] string token);

        /// <summary>
        /// Paging, ordering and search go in the query string; Refit URL-encodes the substituted
        /// values. orderDirection is a number whose meaning is set by the server, not by this code.
        /// </summary>
        [Get("/api/Agreements?OrderField={orderField}&OrderDirection={orderDirection}&SearchText={searchText}&PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetAgreements(string orderField, int orderDirection, string searchText, int pageIndex, int pageSize, [Header("Authorization")] string token);
        
        /// <summary>
        /// The attachment id is placed in the path; compare DeleteAgrementUser, which identifies
        /// the invite by agreement id plus email in the query instead.
        /// </summary>
        [Delete("/api/AgreementAttachments/{agreementAttachmentId}")]
        Task<HttpResponseMessage> DeleteAgrementAttachment(string agreementAttachmentId, [Header("Authorization")] string token);

        [Delete("/api/userinvites?AgreementId={agreementId}&emailAddress={emailAddress}")]
        Task<HttpResponseMessage> DeleteAgrementUser(string agreementId, string emailAddress, [Header("Authorization")] string token);

        /// <summary>
        /// startDate and endDate are sent as the caller formats them, so the server's expected date
        /// format must be matched before calling.
        /// </summary>
        [Get("/api/Agreements/Filter?StartDate={startDate}&EndDate={endDate}&PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetAgreementsByRange(int pageIndex, int pageSize, string startDate, string endDate, [Header("Authorization")] string token);

        [Post("/api/Agreements")]
        Task<HttpResponseMessage> PostAgreement([Body] AgreementPostRequest agreementPostRequest, [Header("Authorization")] string token);

        /// <summary>
        /// Update reuses the POST request model, with the target id taken from the path rather than
        /// the body.
        /// </summary>
        [Put("/api/Agreements/{agreementId}")]
        Task<HttpResponseMessage> PutAgreement([Body] AgreementPostRequest agreementPostRequest, string agreementId, [Header("Authorization")] string token);

        [Get("/api/Agreements/{agreementId}")]
        Task<HttpResponseMessage> GetAgreement(string agreementId, [Header("Authorization")] string token);

        /// <summary>
        /// All invite data travels in the query string with no body; this variant omits
        /// AgreementId, while PostUserInviteToAgreement adds it to bind the invite to one
        /// agreement.
        /// </summary>
        [Post("/api/UserInvites?EmailAddress={email}&FirstName={firstname}&Surname={surname}")]
        Task<HttpResponseMessage> PostUserContact(string email, string firstname, string surname, [Header("Authorization")] string token);

        [Post("/api/UserInvites?AgreementId={agreementId}&EmailAddress={email}&FirstName={firstname}&Surname={surname}")]
        Task<HttpResponseMessage> PostUserInviteToAgreement(string agreementId, string email, string firstname, string surname, [Header("Authorization")] string token);

        [Get("/api/UserContacts?OrderField={orderField}&OrderDirection={orderDirection}&SearchText={searchText}&PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetUserContacts(string orderField, int orderDirection, string searchText, int pageIndex, int pageSize, [Header("Authorization")] string token);

        [Get("/api/UserNotifications?PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetUserNotifications(int pageIndex, int pageSize, [Header("Authorization")] string token);

        [Get("/api/UserInvites/MyInvitations?PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetUserMyInvitations(int pageIndex, int pageSize, [Header("Authorization")] string token);

        [Get("/api/UserInvites/MyPendingInvitations?PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetUserMyPendingInvitations(int pageIndex, int pageSize, [Header("Authorization")] string token);

        /// <summary>
        /// Both the invite id and the numeric status code are path segments, so the status is sent
        /// as its integer value.
        /// </summary>
        [Post("/api/UserInvites/{userInviteId}/ChangeInvitationStatus/{userInviteStatus}")]
        Task<HttpResponseMessage> PostUserInviteStatus(string userInviteId, int userInviteStatus, [Header("Authorization")] string token);
        
        [Post("/api/UserResponsibilities")]
        Task<HttpResponseMessage> PostMemberResponsabilities([Body] UserResponsibilitiesPostRequest responsabilities, [Header("Authorization")] string token);

        /// <summary>
        /// pageIndex and pageSize are not named in this route template, so Refit appends them to
        /// the GET request as query parameters under their parameter names.
        /// </summary>
        [Get("/api/Addons")]
        Task<HttpResponseMessage> GetAddons(int pageIndex, int pageSize, [Header("Authorization")] string token);

        [Get("/api/Addons/{addonId}")]
        Task<HttpResponseMessage> GetAddonById(string addonId, [Header("Authorization")] string token);

        /// <summary>
        /// The add-on link is sent as a JSON body of type PostAggrementAddOn.
        /// </summary>
        [Post("/api/AgreementAddon")]
        Task<HttpResponseMessage> PostAgreementAddon([Body] PostAggrementAddOn data, [Header("Authorization")] string token);

        [Delete("/api/AgreementAttachments/{agreementAddonId}")]
        Task<HttpResponseMessage> DeleteAgreementAttachment(string agreementAddonId, [Header("Authorization")] string token);

        /// <summary>
        /// Removes an agreement add-on by the id placed in the AgreementAddon path.
        /// </summary>
        [Delete("/api/AgreementAddon/{agreementAddonId}")]
        Task<HttpResponseMessage> DeleteAgreementAddOn(string agreementAddonId, [Header("Authorization")] string token);

        [Post("/api/UserProfile/UpdateSecretQuestion")]
        Task<HttpResponseMessage> PostUpdateSecretQuestion([Body] SecretQuestionPostRequest secretQuestionPostRequest, [Header("Authorization")] string token);

        [Post("/api/Agreements/{agreementId}/Suspend")]
        Task<HttpResponseMessage> PostSuspendAgreement(string agreementId, [Header("Authorization")] string token);

        /// <summary>
        /// The counter reason is passed in the query string, so it is URL-encoded rather than sent
        /// as a body.
        /// </summary>
        [Post("/api/UserAgreements/Counter?AgreementId={agreementId}&Reason={reason}")]
        Task<HttpResponseMessage> PostCounterAgreement(string agreementId, string reason, [Header("Authorization")] string token);
        
        /// <summary>
        /// Agree, Disagree and Abandon share one shape: agreement id in the path, no body, and only
        /// the route suffix tells them apart.
        /// </summary>
        [Post("/api/UserAgreements/{agreementId}/Agree")]
        Task<HttpResponseMessage> PostAgreeAgreement(string agreementId, [Header("Authorization")] string token);
        
        [Post("/api/UserAgreements/{agreementId}/Disagree")]
        Task<HttpResponseMessage> PostDisagreeAgreement(string agreementId, [Header("Authorization")] string token);

        [Post("/api/UserAgreements/{agreementId}/Abandon")]
        Task<HttpResponseMessage> PostAbandonAgreement(string agreementId, [Header("Authorization")] string token);

        /// <summary>
        /// The boolean is formatted as text into the final path segment.
        /// </summary>
        [Post("/api/UserAgreements/{agreementId}/SetFavorite/{isFavorite}")]
        Task<HttpResponseMessage> PostFavoriteAgreement(string agreementId,bool isFavorite, [Header("Authorization")] string token);
        
        [Post("/api/Agreements/{agreementId}/Duplicate")]
        Task<HttpResponseMessage> PostDuplicateAgreement(string agreementId, [Header("Authorization")] string token);

        [Post("/api/Agreements/{agreementId}/Publish")]
        Task<HttpResponseMessage> PostPublishAgreement(string agreementId, [Header("Authorization")] string token);
        
        [Delete("/api/Agreements/{agreementId}")]
        Task<HttpResponseMessage> DeleteAgreement(string agreementId, [Header("Authorization")] string token);

        /// <summary>
        /// Returns the current user's history across agreements; GetAgreementHistoryLogs narrows it
        /// to one agreement, and GetAgreementHistoryLogsDetails fetches a single log entry by its
        /// own id.
        /// </summary>
        [Get("/api/AgreementHistoryLogs/GetUserAgreementsHistory?PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetUserAgreementsHistory(int pageIndex, int pageSize, [Header("Authorization")] string token);

        [Get("/api/AgreementHistoryLogs/{agreementId}?PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetAgreementHistoryLogs(string agreementId, int pageIndex, int pageSize, [Header("Authorization")] string token);

        [Get("/api/AgreementHistoryLogs/GetByHistoryLog/{agreementHistoryLogId}")]
        Task<HttpResponseMessage> GetAgreementHistoryLogsDetails(string agreementHistoryLogId, [Header("Authorization")] string token);        
        
        /// <summary>
        /// Attachment metadata goes in the query string; the location argument is substituted
        /// straight after the Name value with no separator of its own, so whatever it holds is
        /// appended to that part of the URL.
        /// </summary>
        [Post("/api/AgreementAttachments?AgreementId={AgreementId}&Text={Text}&Type={Type}&Name={Name}{location}")]
        Task<HttpResponseMessage> UploadAgrementAttachment(string AgreementId, string Text, int Type, string Name,string location, [Header("Authorization")] string token);

        [Get("/api/AgreementAttachments/{agreementId}?PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetAgreementAttachments(string agreementId, int pageIndex, int pageSize, [Header("Authorization")] string token);

        /// <summary>
        /// The board id is a query parameter here, while paging mirrors the other list calls.
        /// </summary>
        [Get("/api/DiscussionBoard?discussionBoardId={discussionBoardId}&PageIndex={pageIndex}&PageSize={pageSize}")]
        Task<HttpResponseMessage> GetDiscussionBoardMessages(string discussionBoardId, int pageIndex, int pageSize, [Header("Authorization")] string token);

        /// <summary>
        /// Text and picture go in the query string rather than a body, so large values lengthen the
        /// URL directly.
        /// </summary>
        [Post("/api/DiscussionBoardMessages/AddMessage?DiscussionBoardId={discussionBoardId}&Text={text}&Picture={picture}")]
        Task<HttpResponseMessage> PostDiscussionBoardAddMessage(string discussionBoardId, string text,string picture, [Header("Authorization")] string token);
        
        /// <summary>
        /// Same route as PostDiscussionBoardAddMessage, but Refit deserializes the reply into
        /// FileUploadResponseData and throws an ApiException on a non-success status instead of
        /// handing back the response.
        /// </summary>
        [Post("/api/DiscussionBoardMessages/AddMessage?DiscussionBoardId={discussionBoardId}&Text={text}&Picture={picture}")]
        Task<FileUploadResponseData> PostDiscussionBoardAddImageMessage(string discussionBoardId, string text, string picture, [Header("Authorization")] string token);

        [Get("/api/Subscriptions")]
        Task<HttpResponseMessage> GetSubscriptions([Header("Authorization")] string token);

        [Get("/api/Subscriptions/UsersSubscription")]
        Task<HttpResponseMessage> GetUsersSubscriptions([Header("Authorization")] string token);

        [Get("/api/Subscriptions/UsersSubscriptionsLeft")]
        Task<HttpResponseMessage> GetUsersSubscriptionsLeft([Header("Authorization")] string token);

        /// <summary>
        /// The only subscription call with a body; the others are reads keyed solely by the token.
        /// </summary>
        [Post("/api/Subscriptions/SubscribeCurrentUser")]
        Task<HttpResponseMessage> SubscribeCurrentUser([Body] SubscribeUserRequest subscribeUserRequest, [Header("Authorization")] string token);

        [Get("/api/MembershipOptions/GetMembershipForCurrentUser")]
        Task<HttpResponseMessage> GetMembershipForUser([Header("Authorization")] string token);

        /// <summary>
        /// Fetches one membership option by the id in the path, unlike GetMembershipForUser, which
        /// resolves it from the token.
        /// </summary>
        [Get("/api/MembershipOptions/{membershipOptionId}")]
        Task<HttpResponseMessage> GetMembershipOption(string membershipOptionId, [Header("Authorization")] string token);

        [Get("/api/SubscriptionLogs")]
        Task<HttpResponseMessage> GetSubscriptionLogs([Header("Authorization")] string token);

        /// <summary>
        /// A bare integer is the whole body, serialized as a JSON number.
        /// </summary>
        [Post("/api/SubscriptionLogs")]
        Task<HttpResponseMessage> PostSubscriptionLogs([Body] int subscriptionLogAction, [Header("Authorization")] string token);

        /// <summary>
        /// Password reset sends no token and relies entirely on the data in its body.
        /// </summary>
        [Post("/api/Account/ResetPassword")]
        Task<HttpResponseMessage> PostResetPassword([Body] ResetPasswordPostRequest resetPassword);

        /// <summary>
        /// Despite the Post name this is a GET, and userId and code go in the query string
        /// unauthenticated.
        /// </summary>
        [Get("/api/Account/ConfirmEmail?userId={userId}&code={code}")]
        Task<HttpResponseMessage> PostConfirmEmail(string userId, string code);

        /// <summary>
        /// Returns the timesheet for one agreement, chosen by the id in the path.
        /// </summary>
        [Get("/api/Agreements/{agreementId}/Timesheet")]
        Task<HttpResponseMessage> GetTimesheetAgreement(string agreementId,  [Header("Authorization")] string token);

        /// <summary>
        /// Setting a password needs the token as well as the body, unlike the reset and
        /// forgot-password calls.
        /// </summary>
        [Post("/api/Account/SetPassword")]
        Task<HttpResponseMessage> PostSetPassword([Body] SetPasswordRequest setPasswordRequest, [Header("Authorization")] string token);
    }
}
