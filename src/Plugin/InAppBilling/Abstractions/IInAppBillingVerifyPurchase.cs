using System.Threading.Tasks;
using Android.Runtime;

namespace Plugin.InAppBilling.Abstractions
{
    /// <summary>
    /// Interface for verifying in-app billing purchases
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IInAppBillingVerifyPurchase
    {
        /// <summary>
        /// Verify in-app billing purchase. Use to pass the data to your server
        /// where the verification should happen regarding App Store and Google Play
        /// security verification guidelines
        /// </summary>
        /// <param name="signedData">signedData</param>
        /// <param name="signature">signature</param>
        /// <param name="productId">productId</param>
        /// <param name="transactionId">transactionId</param>
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }
}
