using System.Collections.Generic;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// A subscription offered in the store. Position alternates the primary and secondary cells.
    /// </summary>
    public class SubscriptionsGetRequest
    {
        public string Name { get; set; }

        public string Subtitle { get; set; }

        public string Description { get; set; }

        public string Banner { get; set; }

        public string ReadOnlyPrice { get; set; }

        public string StoreProductId { get; set; }

        public int Position { get; set; }

        public List<SubscriptionAddon> Addons { get; set; }
    }

    /// <summary>
    /// An add-on a subscription includes; Step is its 1-based place in the cell's step bar.
    /// </summary>
    public class SubscriptionAddon
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }

        public int Step { get; set; }
    }

    /// <summary>
    /// Subscribes the signed-in user to a store product. The token goes in the header, not here.
    /// </summary>
    public class SubscribeUserRequest
    {
        public string SubscriptionStoreProductId { get; set; }
    }
}
