/*
 * String keys for navigation parameters, so sender and receiver share one spelling. Most keys are
 * built with nameof, so each key's value equals its constant's name. The exceptions are AddOn and
 * CreateAgreementAddAddOn.
 */
namespace JalreVo.Helpers
{
    public static class NavigationDataConstants
    {
        /// <summary>
        /// nameof yields the identifier's text at compile time, so Location's value is "Location",
        /// and renaming a constant also changes its key.
        /// </summary>
        public const string Location = nameof(Location);
        public const string UserProfile = nameof(UserProfile);
        public const string Agreement = nameof(Agreement);
        public const string AgreementDetails = nameof(AgreementDetails);
        public const string MemberList = nameof(MemberList);
        public const string TakeMembersInternal = nameof(TakeMembersInternal);
        public const string Member = nameof(Member);
        /// <summary>
        /// Unlike most keys, this value differs from the constant's name: it is the text AddOnType,
        /// so code must use the constant rather than typing the name.
        /// </summary>
        public const string AddOn = "AddOnType";
        public const string AddOnEdit = nameof(AddOnEdit);
        public const string UserContactProfile = nameof(UserContactProfile);
        public const string HistoryLog = nameof(HistoryLog);
        public const string DiscussionBoard = nameof(DiscussionBoard);
        public const string Membership = nameof(Membership);
        public const string MembershipDetails = nameof(MembershipDetails);
        public const string AttachmentPreview = nameof(AttachmentPreview);
        public const string Invite = nameof(Invite);
        public const string AcceptInvite = nameof(AcceptInvite);
        public const string DeclineInvite = nameof(DeclineInvite);
        public const string Login = nameof(Login);
        public const string ResetPassword = nameof(ResetPassword);
        public const string ConfirmUserEmail = nameof(ConfirmUserEmail);
        public const string CreateAgreement = nameof(CreateAgreement);
        public const string Signature = nameof(Signature);
        public const string UserSocialAuthRequest = nameof(UserSocialAuthRequest);
        public const string HasSignature = nameof(HasSignature);
        public const string LoadAgreement = nameof(LoadAgreement);
        public const string CreateAgreementAddMedia = nameof(CreateAgreementAddMedia);
        /// <summary>
        /// The value spells Addon with a lowercase o, which differs from the constant's name, so
        /// code must reference the constant rather than retype the name.
        /// </summary>
        public const string CreateAgreementAddAddOn = "CreateAgreementAddAddon";
        public const string ImageUrl = nameof(ImageUrl);
    }
}
