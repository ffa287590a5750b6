/*
 * Previews an attachment passed in through Prism navigation by storing it on the page's view model
 * and showing its text as the page title and its path as the image.
 */
using Prism.Navigation;
using Xamarin.Forms;
using JalreVo.Models.Requests;
using JalreVo.ViewModels.AddOnAttachmentPagesViewModel;

namespace JalreVo.Views.AddOnAttachmentPages
{
    public partial class ImagePreviewPage : ContentPage, IInitialize
    {
        public ImagePreviewPage()
        {
            InitializeComponent();
        }

        public void Initialize(INavigationParameters parameters)
        {
            // Acts only when the navigation parameters carry the attachment; otherwise the title
            // and image keep their defaults.
            if (parameters.ContainsKey("AttachmentPreview"))
            {
                (BindingContext as AttachmentPreviewPageViewModel).Agreement = parameters["AttachmentPreview"] as AttachmentGetResponse;
                // Reads the attachment back from the view model, so title and image come from the
                // same object the view model now holds.
                AttachmentGetResponse attachment = (BindingContext as AttachmentPreviewPageViewModel).Agreement;
                Title = attachment.Text;
                image.Source = attachment.Path;
            }
        }
    }
}
