/*
 * Store payment methods for subscriptions, numbered from 1.
 */
namespace JalreVo.Helpers
{
    public enum SubscriptionPaymentType
    {
        ApplePay = 1,
        GooglePay = 2
    }
}
