/*
 * Subscription order log actions, numbered 1 to 3.
 */
namespace JalreVo.Helpers
{
    public enum SubscriptionLogType
    {
        OrderPlaced = 1,
        OrderComplete = 2,
        OrderCancel = 3
    }
}
