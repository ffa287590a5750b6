/*
 * Contract for store purchases. It can check whether a product was bought, or start a purchase
 * that returns a success flag paired with an AppPurchaseError.
 */
using Plugin.InAppBilling.Abstractions;
using System;
using System.Threading.Tasks;

namespace JalreVo.Services
{
    public interface IAppPurchaseManager
    {
        #region Property
        InAppBillingPurchase InAppBillingPurchase { get; set; }
        #endregion

        #region Methods

        Task<bool> WasItemPurchased(string productId);

        Task<Tuple<bool, AppPurchaseError>> StartPurchaseAsync(string productId, string payload);

        #endregion
    }
}
