/*
 * Holds the Prism navigation URIs used to move between pages, where each segment is a registered
 * page name and '/' joins a host page to the page it shows. A leading '/' makes the navigation
 * absolute, replacing the current stack, while the other values push onto it. All values are
 * compile-time strings except AddOnEdit, which is a settable Uri.
 */
using System;

namespace JalreVo.Helpers
{
    public static class NavigationConstants
    {
        public const string QuickTour = "QuickTourPage";
        /// <summary>
        /// Relative: pushes a NavigationPage that wraps HomePage, so HomePage sits inside its own
        /// navigation stack.
        /// </summary>
        public const string Home = "NavigationPage/HomePage";
        /// <summary>
        /// Absolute: the stack is rebuilt as a NavigationPage with LoginPage as its only page.
        /// </summary>
        public const string Login = "/NavigationPage/LoginPage";
        public const string Register = "RegisterPage";
        public const string ForgotPassword = "ForgotPasswordPage";
        /// <summary>
        /// Absolute without a NavigationPage wrapper, so ResetPasswordPage becomes the sole root.
        /// </summary>
        public const string ResetPassword = "/ResetPasswordPage";
        public const string AccountSettings = "NavigationPage/AccountSettingsPage";
        public const string InvitePeople = "NavigationPage/InvitePeoplePage";
        /// <summary>
        /// Rebuilds the whole root as MasterDetailMenuPage, whose detail is a NavigationPage
        /// showing HomePage.
        /// </summary>
        public const string MasterDetail = "/MasterDetailMenuPage/NavigationPage/HomePage";
        public const string Master = "MasterPage";
        public const string TipsAndTricks = "NavigationPage/TipsAndTricksPage";
        public const string JalreVoStore = "NavigationPage/JalreVoStorePage";
        public const string UserProfile = "NavigationPage/UserProfilePage";
        public const string UserProfileTimeSheet = "UserProfileTimeSheetPage";
        public const string EditProfile = "EditProfilePage";
        public const string EditSignature = "EditSignaturePage";
        public const string ChangePassword = "ChangePasswordPage";
        public const string CreateAgreement = "CreateAgreementPage";
        public const string CreateAgreementDetails = "CreateAgreementDetailsPage";
        public const string AddMember = "AddMemberPage";
        public const string AgreementDetails = "AgreementDetailsPage";
        public const string CreateMember = "CreateMemberPage";
        /// <summary>
        /// The field name and the page name are spelled differently; navigation uses the value, not
        /// the field name.
        /// </summary>
        public const string AddResponsability = "AddResponsibilityPage";
        public const string AgreementCanvas = "AgreementCanvasPage";
        public const string MemberProfile = "MemberProfilePage";
        public const string AddAddOns = "AddAddOnsPage";
        public const string CreateContact = "CreateContactPage";
        public const string UserContactProfile = "UserContactProfilePage";
        public const string LoadContact = "LoadContactPage";
        public const string Calendar = "NavigationPage/CalendarPage";
        public const string DiscussionBoard = "DiscussionBoardPage";
        public const string AgreedAgreement = "AgreedAgreementPage";
        public const string CounterAgreement = "CounterAgreementPage";
        public const string ParticipationRights = "ParticipationRightsPage";
        public const string AddOn = "AddOnPage";
        /// <summary>
        /// A Uri property rather than a const; it stays null until code in this assembly sets it.
        /// </summary>
        public static Uri AddOnEdit { get; internal set; }
        public const string SelectMember = "SelectMemberPage";
        public const string ChangeSecretQuestion = "ChangeSecretQuestionPage";
        public const string RecordAudio = "RecordAudioPage";
        public const string AddImage = "AddImagePage";
        public const string AddText = "AddTextPage";
        public const string AddPdf = "AddPdfPage";
        public const string AddPlace = "AddPlacePage";
        public const string BriefCase = "BriefCasePage";
        public const string HistoryDetails = "HistoryDetailsPage";
        public const string Membership = "NavigationPage/MembershipPage";
        public const string MembershipDetails = "MembershipDetailsPage";
        public const string ImagePreview = "ImagePreviewPage";
        public const string PlacePreview = "PlacePreviewPage";
        public const string AudioPreview = "AudioPreviewPage";
        public const string PdfPreview = "PdfPreviewPage";
        public const string TextPreview = "TextPreviewPage";
        /// <summary>
        /// The value ActivityPage is the page name that navigation uses, not the field name.
        /// </summary>
        public const string ActivityTabbedPage = "ActivityPage";
        public const string AboutUs = "NavigationPage/AboutUsPage";
        public const string AddIdeaPopUpPage = "AddIdeaPopupPage";
        public const string AgreementTimesheetPage = "AgreementTimesheetPage";
        /// <summary>
        /// As with ActivityTabbedPage, the page name is PeoplePage, not the field name.
        /// </summary>
        public const string PeopleTabbedPage = "PeoplePage";
        public const string SelectPlacePage = "SelectPlacePage";
        public const string PreviewPage = "PreviewPage";

    }

}
