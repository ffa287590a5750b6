/*
 * Declares Prism pub/sub event types, each carrying a bool payload except LogSubscriptionAction,
 * which carries an int. Code shares one instance per type through the event aggregator's
 * GetEvent<T>(), so publishers and subscribers are linked only by the event type.
 */
using Prism.Events;
namespace JalreVo.Helpers.Events
{
    public class UpdateAgreementsListEvent : PubSubEvent<bool>
    {

    }

    public class UpdateAgreementDetailsEvent : PubSubEvent<bool>
    {

    }

    public class UpdatePeopleListEvent : PubSubEvent<bool>
    {

    }

    public class UpdateActivityListEvent : PubSubEvent<bool>
    {

    }

    public class UpdateDiscussionBoardEvent : PubSubEvent<bool>
    {

    }

    public class SubscriptionPurchasedEvent : PubSubEvent<bool>
    {

    }

    public class UserCancelStoreLoginEvent : PubSubEvent<bool>
    {

    }

    public class LogSubscriptionAction : PubSubEvent<int>
    {
    }

    public class SignatureEvent : PubSubEvent<bool>
    {

    }
}
