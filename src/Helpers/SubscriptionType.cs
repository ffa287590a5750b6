/*
 * Subscription tiers Free, Basic and Prime, numbered 1 to 3.
 */
namespace JalreVo.Helpers
{
    public enum SubscriptionType
    {
        Free = 1,
        Basic = 2,
        Prime = 3
    }
}
