/*
 * Attachment kinds, numbered from 1, so 0 matches no named member.
 */
namespace JalreVo.Helpers
{
    public enum AgreementAttachmentType
    {
        File = 1,
        Audio = 2,
        PDF = 3,
        Picture = 4,
        Place = 5,
        Text = 6
    }
}
