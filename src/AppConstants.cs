/*
 * Holds the app's fixed values in one static class: country identifiers, image resource names for
 * placeholders and add-on icons, media folder and file names, the HTTP authorization header name,
 * subscription keys and product identifiers, default sort settings, the set of add-on component
 * types, and readable page names for navigation messages. Every member is either a compile-time
 * const or a static readonly list wrapped in ReadOnlyCollection, so no caller can change these
 * values at run time. C# copies const values into the assemblies that use them when those
 * assemblies are compiled, so a changed value here reaches other assemblies only after they are
 * rebuilt.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalreVo.Helpers;

namespace JalreVo
{
    public static class AppConstants
    {
        /// <summary>
        /// Country identifiers are stored as GUID-shaped strings, not Guid values. Any check
        /// against them is a string comparison, so casing and hyphens must match exactly unless the
        /// caller chooses a case-insensitive comparison.
        /// </summary>
        public const string USACountryId = "f13582dd-a8f5-4cc2-90db-e46c8f030118";
        public const string PRCountryId = "b733e853-5ad4-43f3-8f7b-e6b65912d7ce";
        public const string GoogleMapsAndroidApiKey = "YOUR_GOOGLE_MAPS_ANDROID_API_KEY";
        public const string GoogleMapsiOSApiKey = "YOUR_GOOGLE_MAPS_IOS_API_KEY";
        public const string SyncfusionKey = "YOUR_SYNCFUSION_LICENSE_KEY";

        /// <summary>
        /// These are bare resource names with no folder or extension. Whatever loads them has to
        /// resolve the name to an actual image.
        /// </summary>
        public const string ImagePlaceholder = "ic_people_secondary";
        public const string ImagePlaceholderLight = "ic_people_light";

        public const string ImageAgreementCanvasPlaceholder = "ic_canvas_member_default";

        /// <summary>
        /// There is one icon for each attachment kind: pictures, text, audio, PDF, location and
        /// suitcase.
        /// </summary>
        public const string IconAddOnPictures = "ic_pictures";
        public const string IconAddOnText = "ic_text";
        public const string IconAddOnAudio = "ic_audio";
        public const string IconAddOnPDF = "ic_pdf";
        public const string IconAddOnLocation = "ic_location";
        public const string IconAddOnSuitCase = "ic_suitcase";

        /// <summary>
        /// These are icons for agreement templates. The last two carry a premium marker in both the
        /// constant name and the resource string.
        /// </summary>
        public const string IconAddOnPinkyChallenge = "ic_agreements_pinky_challenge";
        public const string IconAddOnNonDisclosure = "ic_agreements_non_disclosure";
        public const string IconAddOnDeal = "ic_agreements_business_deal";
        public const string IconAddOnBuyAndSale = "ic_agreements_buy_and_sell";
        public const string IconAddOnIOU = "ic_agreements_iou";
        public const string IconAddOnPurchaseOrder = "ic_agreements_purchase_order";
        public const string IconAddOnParticipationRights = "ic_agreements_participation_rights";
        public const string IconAddOnInkAndProtect = "ic_agreements_ink_and_protect";
        public const string IconAddOnPremiumSpitball = "ic_agreements_spitball_premium";
        public const string IconAddOnPremiumMusicRights = "ic_agreements_music_rights_premium";

        /// <summary>
        /// Only SignatureFileName carries an extension (.png). The folder and the two upload path
        /// values are bare names, so any extension must come from elsewhere.
        /// </summary>
        public const string AppMediaDirectory = "JalreVo";
        public const string UploadProfilePictureFilePath = "profilePicture";
        public const string UploadSignaturePictureFilePath = "signaturePicture";
        public const string SignatureFileName = "Signature.png";

        /// <summary>
        /// This is the standard HTTP header name. Header names are case-insensitive in HTTP, so its
        /// casing does not affect matching.
        /// </summary>
        public const string AuthorizationHeader = "Authorization";

        /// <summary>
        /// The keys are lowercase single words, one for agreements and one for users.
        /// </summary>
        public const string AgreementSubscriptionKey = "agreement";
        public const string UserSubscriptionKey = "user";

        /// <summary>
        /// Lists sort by Name by default, or by Organization where the organization default
        /// applies. The direction default is the integer 0.
        /// </summary>
        public const string OrderFieldDefault = "Name";
        public const string OrderFieldOrganizationDefault = "Organization";
        public const int OrderDirectionDefault = 0;

        /// <summary>
        /// Product identifiers use a dotted form: app name, tier, then the word subscription.
        /// </summary>
        public const string FreeSubscription = "jalrevo.free.subscription";
        public const string BasicSubscription = "jalrevo.basic.subscription";
        public const string PrimeSubscription = "jalrevo.prime.subscription";

        /// <summary>
        /// The list holds only Basic and Prime, so code that iterates it never sees
        /// FreeSubscription. The field is typed as IList, but the ReadOnlyCollection wrapper makes
        /// Add, Remove or setting an index throw NotSupportedException.
        /// </summary>
        public static readonly IList<string> SubscriptionsAvailable = new ReadOnlyCollection<string>(
            new List<string>
            {
                BasicSubscription,
                PrimeSubscription
            });

        /// <summary>
        /// The list holds 31 AddOnSubType values in alphabetical order by name. It is read-only
        /// like SubscriptionsAvailable. A new AddOnSubType member is not included automatically; it
        /// must be added to this list by hand.
        /// </summary>
        public static readonly IList<AddOnSubType> ComponentTypesAvailable = new ReadOnlyCollection<AddOnSubType>(
            new List<AddOnSubType>
            {
                AddOnSubType.addIdea,
                AddOnSubType.addLocation,
                AddOnSubType.addMember,
                AddOnSubType.addParticipantMember,
                AddOnSubType.addPicture,
                AddOnSubType.addPicturePreview,
                AddOnSubType.addSpitballMember,
                AddOnSubType.addTask,
                AddOnSubType.date,
                AddOnSubType.divisorLine,
                AddOnSubType.editor,
                AddOnSubType.editorPenalty,
                AddOnSubType.entry,
                AddOnSubType.frequencyPicker,
                AddOnSubType.ideaList,
                AddOnSubType.ideaListWithMember,
                AddOnSubType.ideaManager,
                AddOnSubType.location,
                AddOnSubType.memberChart,
                AddOnSubType.memberChartMultiPage,
                AddOnSubType.memberEditParticipation,
                AddOnSubType.memberSpitballList,
                AddOnSubType.percentageEntry,
                AddOnSubType.picker,
                AddOnSubType.simpleText,
                AddOnSubType.switchComponent,
                AddOnSubType.taskList,
                AddOnSubType.timeFrame,
                AddOnSubType.timespan,
                AddOnSubType.title,
                AddOnSubType.togglePicker
            });

        /// <summary>
        /// This is the fixed text that starts navigation messages. Joined with a space to
        /// HomePageName, for example, it reads "User Navigated to Home Page".
        /// </summary>
        public const string UserNavigatedEventMessagePrefix = "User Navigated to";

        /// <summary>
        /// These are human-readable labels, not type names, and several differ from their constant
        /// names. For example, PeoplePageName is "Contact List Page" and ActivityPageName is
        /// "Notification and Invitations Page".
        /// </summary>
        public const string ActivityPageName = "Notification and Invitations Page";
        public const string AboutUsPageName = "About us Page";

        public const string AddAddonPageName = "Add Addons Page";
        public const string CreateAddonPageName = "Create Addon Page";
        public const string EditAddonPageName = "Edit Addon Page";
        public const string AddMemberPageName = "Add Member to Agreement Page";
        public const string AddResponsibilitiesPageName = "Add Responsibilities Page";
        public const string AgreedToAgreementPageName = "Agreed to Agreement Page";
        public const string AgreementCanvasPageName = "Agreement Canvas Page";
        public const string AgreementDetailsPageName = "Agreement Details Page";
        public const string AgreementsListPageName = "Agreements List Page";
        public const string AgreementsTimesheetPageName = "Agreement Timesheet Page";
        public const string CalendarPageName = "Calendar Page";
        public const string ChangePasswordPageName = "Change Password Page";
        public const string ChangeSecretQuestionPageName = "Change Secret Question Page";
        public const string CounterAgreementPageName = "Counter Agreement Page";
        public const string CreateAgreementPageName = "Create Agreement Page";
        public const string CreateContactPageName = "Create Contact Page";
        public const string CreateMemberPageName = "Create Member Page";
        public const string DiscussionBoardPageName = "Discussion Board Page";
        public const string EditProfilePageName = "Edit Profile Page";
        public const string EditSignaturePageName = "Edit Signature Page";
        public const string ForgotPasswordPageName = "Forgot Password Page";
        public const string HistoryDetailsPageName = "History Details Page";
        public const string HistoryPageName = "History List Page";
        public const string HomePageName = "Home Page";
        public const string InvitePeoplePageName = "Invite Contact Page";
        public const string LoadContactPageName = "Add Contact to Agreement Page";
        public const string LoginPageName = "Login Page";
        public const string PeoplePageName = "Contact List Page";
        public const string AgreementMemberProfilePageName = "Agreement Member Profile Page";
        public const string QuicktourPageName = "Quicktour Page";
        public const string RegisterPageName = "Register Page";
        public const string ResetPasswordPageName = "Reset Password Page";
        public const string UserContactProfilePageName = "View Contact Profile Page";

        /// <summary>
        /// The label reads "Suitcase Page", which matches IconAddOnSuitCase rather than the
        /// constant's own BriefCase wording.
        /// </summary>
        public const string BriefCasePageName = "Suitcase Page";

        /// <summary>
        /// The five add pages and the first five preview pages share the same attachment kinds:
        /// image, audio, file, location and text.
        /// </summary>
        public const string AddImageAttachmentPageName = "Add Agreement Image Attachment Page";
        public const string AddAudioAttachmentPageName = "Add Agreement Audio Attachment Page";
        public const string AddFileAttachmentPageName = "Add Agreement File Attachment Page";
        public const string AddLocationAttachmentPageName = "Add Agreement Location Attachment Page";
        public const string AddTextAttachmentPageName = "Add Agreement Text Attachment Page";

        public const string PreviewImageAttachmentPageName = "Preview Agreement Image Attachment Page";
        public const string PreviewAudioAttachmentPageName = "Preview Agreement Audio Attachment Page";
        public const string PreviewFileAttachmentPageName = "Preview Agreement File Attachment Page";
        public const string PreviewLocationAttachmentPageName = "Preview Agreement Location Attachment Page";
        public const string PreviewTextAttachmentPageName = "Preview Agreement Text Attachment Page";
        /// <summary>
        /// This is the only preview label that names no attachment kind.
        /// </summary>
        public const string PreviewAttachmentPageName = "Preview Agreement Attachment Page";

        public const string UserProfilePageName = "User Profile Page";
    }
}
