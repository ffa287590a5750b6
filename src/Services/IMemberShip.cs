/*
 * Exposes a Prism command that receives a subscription request to show membership details.
 */
using Prism.Commands;
using JalreVo.Models.Requests;

namespace JalreVo.Services
{
    public interface IMembership
    {
        DelegateCommand<SubscriptionsGetRequest> OnMembershipDetails { get; set; }
    }
}
