/*
 * Kinds of agreement history log entries, numbered 1 to 22 with no gaps, so each stored number
 * maps to exactly one member and 0 maps to none.
 */
namespace JalreVo.Helpers
{
    public enum AgreementHistoryLogsType
    {
        AgreementCreated = 1,
        AgreementChanged = 2,
        AgreementMessageSent = 3,
        AgreementModified = 4,
        AgreementSent = 5,
        AgreementAddedAddon = 6,
        AgreementAddedAttachment = 7,
        AgreementAddedUser = 8,        
        AgreementCounterer = 9,
        AgreementDeleted = 10,
        AgreementDuplicated = 11,
        AgreementPublished = 12,
        AgreementAgreed = 13,
        AgreementDisagreed = 14,
        AgreementAbandoned = 15,
        AgreementSuspended = 16,
        AgreementModifiedAddon = 17,
        AgreementUserInvite = 18,
        AgreementUserInviteRejected = 19,
        AgreementUserInviteAccepted = 20,
        AgreementRemoveAddon = 21,
        /// <summary>
        /// This is the highest value; a new kind would take 23 so existing numbers keep their
        /// meaning.
        /// </summary>
        AgreementResponsibilityAdded = 22
    }
}
