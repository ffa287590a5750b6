/*
 * Picks a list cell template for each subscription item, alternating between two cell types by the
 * parity of the item's Position.
 */
using Xamarin.Forms;
using JalreVo.Models.Requests;

namespace JalreVo.Views.Membership
{
	public class MembershipTemplateSelector : DataTemplateSelector
	{
		DataTemplate primarySubscriptionDataTemplate;
		DataTemplate secondarySubscriptionDataTemplate;

		public MembershipTemplateSelector()
		{
			// Both templates are built once here and reused on every selection call.
			primarySubscriptionDataTemplate = new DataTemplate(typeof(PrimarySubscriptionViewCell));
			secondarySubscriptionDataTemplate = new DataTemplate(typeof(SecondarySubscriptionViewCell));
		}

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var data = item as SubscriptionsGetRequest;

			if (data == null)
			{
				return null;
			}

			// In C# a negative Position keeps its sign (-1 % 2 is -1), so it gets the secondary
			// template.
			int rem = data.Position % 2;

			if (rem == 0)
			{
				return primarySubscriptionDataTemplate;
			}
			else
			{
				return secondarySubscriptionDataTemplate;
			}
		}
	}
}
