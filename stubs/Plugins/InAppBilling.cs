// Stand-in for Plugin.InAppBilling: written from the app's calls; not the real package.
// There is no store: nothing is ever purchased unless a test adds a product id to
// CrossInAppBilling.PurchasedProductIds; no setting, variable or screen command does. The real members that take the app-declared ItemType or
// IInAppBillingVerifyPurchase (src/Plugin/InAppBilling/Abstractions) cannot be declared here, as a
// stand-in cannot reference the app, so these have no such parameters.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public class InAppBillingPurchase
    {
        public string Id { get; set; }

        public string ProductId { get; set; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();

        Task DisconnectAsync();

        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync();

        Task<InAppBillingPurchase> PurchaseAsync(string productId, string payload);
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new InAppBillingImplementation();

        public static List<string> PurchasedProductIds { get; } = new List<string>();
    }

    internal class InAppBillingImplementation : IInAppBilling
    {
        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync()
        {
            var purchases = CrossInAppBilling.PurchasedProductIds.Select(id => new InAppBillingPurchase { Id = id, ProductId = id }).ToList();
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(purchases);
        }

        // Null is the "not purchased" answer; only a product a test has set comes back purchased.
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, string payload)
        {
            var purchased = CrossInAppBilling.PurchasedProductIds.Contains(productId);
            return Task.FromResult(purchased ? new InAppBillingPurchase { Id = productId, ProductId = productId } : null);
        }
    }
}
