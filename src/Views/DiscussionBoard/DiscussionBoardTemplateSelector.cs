/*
 * Picks the view cell that renders each discussion board message, going by the message's integer
 * type. All four templates are built once in the constructor, and the same instances are returned
 * on every call.
 */
using Xamarin.Forms;
using JalreVo.Models.Requests;
using JalreVo.Helpers;

namespace JalreVo.Views.DiscussionBoard
{
	public class DiscussionBoardTemplateSelector : DataTemplateSelector
	{
		private DataTemplate agreedToAgreementDataTemplate;
		private DataTemplate counterToAgreementDataTemplate;
		private DataTemplate agreementStatusChangedDataTemplate;
		private DataTemplate textAndPictureDataTemplate;
		public DiscussionBoardTemplateSelector()
		{
			// Each template wraps one cell type, so creating them here avoids building a new
			// template for every item.
			agreedToAgreementDataTemplate = new DataTemplate(typeof(AgreedToAgreementViewCell));
			counterToAgreementDataTemplate = new DataTemplate(typeof(CounterToAgreementViewCell));
			agreementStatusChangedDataTemplate = new DataTemplate(typeof(AgreementStatusChangedViewCell));
			textAndPictureDataTemplate = new DataTemplate(typeof(TextAndPictureViewCell));
			
		}


		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var message = item as DiscussionBoardMessage;
			// Items that are not a DiscussionBoardMessage, including null, get no template.
			if (message == null)
			{
				return null;
			}

			// MessageType is an int, so each enum case is cast; a Countered message, for example,
			// gets the counter cell.
			switch (message.MessageType)
			{
				case (int)DiscussionBoardMessageType.Agreed:
					return agreedToAgreementDataTemplate;

				case (int)DiscussionBoardMessageType.Countered:
					return counterToAgreementDataTemplate;

				case (int)DiscussionBoardMessageType.AgreementStatusChanged:
				case (int)DiscussionBoardMessageType.ChangesMade:
					return agreementStatusChangedDataTemplate;

				// Text and picture messages, and any unlisted type, fall back to the plain text and picture
				// cell.
				case (int)DiscussionBoardMessageType.Text:
				case (int)DiscussionBoardMessageType.TextAndPicture:
				default:
					return textAndPictureDataTemplate;
			}

		}

	}

}
