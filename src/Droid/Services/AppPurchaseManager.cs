/*
 * Asks the in-app billing plug-in whether a product was bought, and starts purchases, connecting
 * before each call. The disconnect sits in a finally block, so it runs whether the call returned,
 * failed to connect or threw. Exceptions are reported to App Center Crashes and turned into a
 * false result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using JalreVo.Services;

namespace JalreVo.Droid.Services
{
    /// <summary>
    /// The store's side of a subscription, over Plugin.InAppBilling: each call connects to the
    /// store and disconnects again. A failed call counts as not purchased.
    /// </summary>
    public class AppPurchaseManager : IAppPurchaseManager
    {
        #region Property
        /// <summary>
        /// Holds the result of the latest PurchaseAsync call: null when the store returned none,
        /// and unchanged when the purchase threw.
        /// </summary>
        public InAppBillingPurchase InAppBillingPurchase { get; set; }
        #endregion

        #region Methods
        public async Task<bool> WasItemPurchased(string productId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                if (!await billing.ConnectAsync())
                {
                    return false;
                }

                var purchases = await billing.GetPurchasesAsync();
                // A null list of purchases counts as not purchased; otherwise any purchase with an
                // equal product id answers true.
                return purchases?.Any(p => p.ProductId == productId) ?? false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        public async Task<Tuple<bool, AppPurchaseError>> StartPurchaseAsync(string productId, string payload)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                if (!await billing.ConnectAsync())
                {
                    return Tuple.Create(false, new AppPurchaseError());
                }

                InAppBillingPurchase = await billing.PurchaseAsync(productId, payload);
                // Success and error are opposites: true with a null error, or false with an empty
                // AppPurchaseError.
                return Tuple.Create(InAppBillingPurchase != null, InAppBillingPurchase == null ? new AppPurchaseError() : null);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return Tuple.Create(false, new AppPurchaseError());
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }
        #endregion
    }
}
