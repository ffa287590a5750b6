/*
 * Notification kinds: Message is 1 and Agreement is 2.
 */
namespace JalreVo.Helpers
{
    public enum NotificationTypes
    {
        Message = 1,
        Agreement = 2
    }
}
