/*
 * Takes an attachment handed over by Prism navigation, stores it on the page's view model and
 * copies its fields into the page title and the text label.
 */
using Prism.Navigation;
using Xamarin.Forms;
using JalreVo.ViewModels.AddOnAttachmentPagesViewModel;
using JalreVo.ViewModels.InviteParticipantsPagesViewModel;

namespace JalreVo.Views.AddOnAttachmentPages.AddOnAttachmentPreviewPages
{
    public partial class TextPreviewPage : ContentPage, IInitialize
    {
        public TextPreviewPage()
        {
            InitializeComponent();
        }

        public void Initialize(INavigationParameters parameters)
        {
            // Without this key, the view model, title and label stay as they were.
            if (parameters.ContainsKey("AttachmentPreview"))
            {
                (BindingContext as AttachmentPreviewPageViewModel).Agreement = parameters["AttachmentPreview"] as Models.Requests.AttachmentGetResponse;
                // Reads the attachment back from the view model, so the page shows the object the
                // view model now holds.
                var attachment = (BindingContext as AttachmentPreviewPageViewModel).Agreement;
                Title = attachment.Text;
                text.Text = attachment.Name;
            }
        }
    }
}
