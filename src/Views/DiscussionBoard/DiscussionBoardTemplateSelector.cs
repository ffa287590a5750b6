using Xamarin.Forms;
using JalreVo.Models.Requests;

namespace JalreVo.Views.DiscussionBoard
{
	public class DiscussionBoardTemplateSelector : DataTemplateSelector
	{
		private DataTemplate agreedToAgreementDataTemplate;
		private DataTemplate counterToAgreementDataTemplate;
		private DataTemplate agreementStatusChangedDataTemplate;
		private DataTemplate textAndPictureDataTemplate;
		/// <summary>
		/// All four templates are built once here and reused, so every message of a kind shares one
		/// template instance.
		/// </summary>
		public DiscussionBoardTemplateSelector()
		{
			agreedToAgreementDataTemplate = new DataTemplate(typeof(AgreedToAgreementViewCell));
			counterToAgreementDataTemplate = new DataTemplate(typeof(CounterToAgreementViewCell));
			agreementStatusChangedDataTemplate = new DataTemplate(typeof(AgreementStatusChangedViewCell));
			textAndPictureDataTemplate = new DataTemplate(typeof(TextAndPictureViewCell));
			
		}


		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// Items that are not a DiscussionBoardMessage get no template.
			var message = item as DiscussionBoardMessage;
			if (message == null)
			{
				return null;
			}

			switch (message.MessageType)
			{
				//AgreedToAgreement
				case 5:
					return agreedToAgreementDataTemplate;

				case 4:
					return counterToAgreementDataTemplate;

				case 3:
				case 6:
					return agreementStatusChangedDataTemplate;

				// Types 1 and 2, and any unlisted type, fall back to the plain text and picture
				// cell.
				case 1:
				case 2:
				default:
					return textAndPictureDataTemplate;
			}

		}

	}

}
