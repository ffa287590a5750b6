/*
 * Contract for the app's server API, with one method per endpoint. It covers sign-in, profile,
 * agreements and their members, add-ons, attachments, history, discussion boards and
 * subscriptions. All but two methods return the raw HttpResponseMessage, so callers must check the
 * status and read and parse the body themselves; the two upload methods return
 * FileUploadResponseData instead. Most list calls take a page index and a page size, and
 * agreement-scoped calls take the agreement id as a string.
 */
using System.Net.Http;
using System.Threading.Tasks;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Models.Requests;

namespace JalreVo.Services
{
    public interface IApiManager
    {
        /// <summary>
        /// Sign-in group: password login first, then one endpoint per social provider. Google has
        /// separate general and Android variants that take the same request type.
        /// </summary>
        Task<HttpResponseMessage> PostUserAuthentication(UserAuthRequest userAuthRequest);
        Task<HttpResponseMessage> PostAuthenticateFacebookUser(UserSocialAuthRequest userSocialAuthRequest);
        Task<HttpResponseMessage> PostAuthenticateGoogleUser(UserSocialAuthRequest userSocialAuthRequest);
        Task<HttpResponseMessage> PostAuthenticateGoogleAndroidUser(UserSocialAuthRequest userSocialAuthRequest);
        Task<HttpResponseMessage> PostAuthenticateLinkedInUser(UserSocialAuthRequest userSocialAuthRequest);
        Task<HttpResponseMessage> PostRegisterUser(UserRegisterRequest userRegisterRequest);
        Task<HttpResponseMessage> PostForgotPassword(ForgotPasswordPostRequest forgotPasswordPostRequest);
        Task<HttpResponseMessage> GetUserProfile();
        Task<HttpResponseMessage> PostUserProfile(UserProfilePostRequest userProfilePostRequest);
        Task<HttpResponseMessage> PostChangePassword(ChangePasswordRequest changePasswordPostRequest);
        /// <summary>
        /// Sorted, searchable page of agreements. It takes no page size, unlike the range query
        /// below, and orderDirection is a plain int with no enum limiting its values.
        /// </summary>
        Task<HttpResponseMessage> GetAgreements(string orderField, int orderDirection, string searchText, int pageIndex);
        /// <summary>
        /// Start and end dates are passed as strings, so the caller chooses their format.
        /// </summary>
        Task<HttpResponseMessage> GetAgreementsByRange(int pageIndex, int pageSize, string startDate, string endDate);
        Task<HttpResponseMessage> GetAgreement(string agreementId);
        Task<HttpResponseMessage> PostAgreement(AgreementPostRequest agreementPostRequest);
        /// <summary>
        /// Updates the agreement named by agreementId, using the same request type that
        /// PostAgreement uses to create one.
        /// </summary>
        Task<HttpResponseMessage> PutAgreement(AgreementPostRequest agreementPostRequest, string agreementId);
        Task<HttpResponseMessage> PostUserContact(string email,string firstname, string surname);
        Task<HttpResponseMessage> GetUserContacts(string orderField, int orderDirection, string searchText, int pageIndex);
        Task<HttpResponseMessage> PostUserInviteToAgreement(string agreementId, string email, string firstname, string surname);
        Task<HttpResponseMessage> GetUserNotifications(int pageIndex, int pageSize);
        Task<HttpResponseMessage> GetUserMyInvitations(int pageIndex, int pageSize);
        Task<HttpResponseMessage> GetUserMyPendingInvitations(int pageIndex, int pageSize);
        /// <summary>
        /// userInviteStatus is a raw int rather than the UserInviteStatus enum, so an enum value
        /// must be cast to pass it.
        /// </summary>
        Task<HttpResponseMessage> PostUserInviteStatus(string userInviteId, int userInviteStatus);
        Task<HttpResponseMessage> PostMemberResponsabilities(UserResponsibilitiesPostRequest responsabilities);
        Task<HttpResponseMessage> GetAddons(int pageIndex, int pageSize);
        Task<HttpResponseMessage> GetAddonById(string addonId);
        /// <summary>
        /// answers is a single string, so any structured add-on answers must be serialized by the
        /// caller.
        /// </summary>
        Task<HttpResponseMessage> PostAgreementAddon(string addonId, string agreementId, string answers);
        /// <summary>
        /// DeleteAgreementAttachment and DeleteAgrementAttachment are distinct members whose names
        /// differ by one letter, and their parameters name different ids, so check the signature
        /// before calling.
        /// </summary>
        Task<HttpResponseMessage> DeleteAgreementAttachment(string agreementAddonId);
        Task<HttpResponseMessage> DeleteAgreementAddOn(string agreementAddonId);
        Task<HttpResponseMessage> DeleteAgrementAttachment(string agreementAttachmentId);
        Task<HttpResponseMessage> PostUpdateSecretQuestion(SecretQuestionPostRequest secretQuestionPostRequest);
        /// <summary>
        /// Agreement lifecycle actions, each keyed by agreement id; only counter carries a reason,
        /// and only favourite carries a flag.
        /// </summary>
        Task<HttpResponseMessage> PostSuspendAgreement(string agreementId);
        Task<HttpResponseMessage> PostCounterAgreement(string agreementId, string reason);
        Task<HttpResponseMessage> PostAgreeAgreement(string agreementId);
        Task<HttpResponseMessage> PostDisagreeAgreement(string agreementId);
        Task<HttpResponseMessage> PostAbandonAgreement(string agreementId);
        Task<HttpResponseMessage> PostFavoriteAgreement(string agreementId, bool isFavorite);
        Task<HttpResponseMessage> PostDuplicateAgreement(string agreementId);
        Task<HttpResponseMessage> DeleteAgreement(string agreementId);
        /// <summary>
        /// History paging: first for the whole user, then for one agreement, then the details of
        /// one log entry by its own id.
        /// </summary>
        Task<HttpResponseMessage> GetUserAgreementsHistory(int pageIndex, int pageSize);
        Task<HttpResponseMessage> GetAgreementHistoryLogs(string agreementId, int pageIndex, int pageSize);
        Task<HttpResponseMessage> GetAgreementHistoryLogsDetails(string agreementHistoryLogId);
        Task<HttpResponseMessage> PostPublishAgreement(string agreementId);
        /// <summary>
        /// Uploads a file and returns parsed FileUploadResponseData instead of a raw response;
        /// coordinates is optional and is null when omitted.
        /// </summary>
        Task<FileUploadResponseData> UploadAgrementAttachment(string agreementId, string name, AgreementAttachmentType type, string filePath, Coordinates coordinates = null);
        Task<HttpResponseMessage> GetAgreementAttachments(string agreementId, int pageIndex, int pageSize);
        /// <summary>
        /// Pages the messages of one board, identified by the board's id rather than an agreement
        /// id.
        /// </summary>
        Task<HttpResponseMessage> GetDiscussionBoardMessages(string discussionBoardId, int pageIndex, int pageSize);
        /// <summary>
        /// Subscription and membership endpoints; SubscribeCurrentUser acts on the signed-in user,
        /// so it takes no user id.
        /// </summary>
        Task<HttpResponseMessage> GetSubscriptions();
        Task<HttpResponseMessage> GetUsersSubscriptions();
        Task<HttpResponseMessage> GetUsersSubscriptionsLeft();
        Task<HttpResponseMessage> SubscribeCurrentUser(SubscribeUserRequest subscribeUserRequest);
        Task<HttpResponseMessage> GetMembershipForUser();
        /// <summary>
        /// Two ways to post a board message: the plain one returns the raw response and the image
        /// variant returns upload data. Both take the text and the picture as strings.
        /// </summary>
        Task<HttpResponseMessage> PostDiscussionBoardAddMessage(string discussionBoardId, string text, string picture);
        Task<FileUploadResponseData> PostDiscussionBoardAddImageMessage(string discussionBoardId, string text, string picture);
        /// <summary>
        /// Reads and writes subscription logs; the write takes its action as a plain int.
        /// </summary>
        Task<HttpResponseMessage> GetSubscriptionLogs();
        Task<HttpResponseMessage> PostSubscriptionLogs(int subscriptionLogAction);
        Task<HttpResponseMessage> PostResetPassword(ResetPasswordPostRequest resetPassword);
        /// <summary>
        /// Email confirmation takes a user id and a code, while reset and set password take request
        /// objects.
        /// </summary>
        Task<HttpResponseMessage> PostConfirmEmail(string userId, string code);
        Task<HttpResponseMessage> GetTimesheetAgreement(string agreementId); 
        Task<HttpResponseMessage> PostSetPassword(SetPasswordRequest setPasswordRequest);
        /// <summary>
        /// Removes a member from an agreement, keyed by the member's email rather than a user id.
        /// </summary>
        Task<HttpResponseMessage> DeleteAgrementUser(string agreementId, string userEmail);

    }
}
