/*
 * Shows an audio attachment passed in through Prism navigation: Initialize stores the
 * AttachmentGetResponse on the view model and titles the page from its Text.
 */
using JalreVo.Models.Requests;
using JalreVo.ViewModels.AddOnAttachmentPagesViewModel;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalreVo.Views.AddOnAttachmentPages
{
    public partial class AudioPreviewPage : ContentPage, IInitialize
    {
        public AudioPreviewPage()
        {
            InitializeComponent();
        }

        public void Initialize(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("AttachmentPreview"))
            {
                ((AttachmentPreviewPageViewModel)BindingContext).Agreement = parameters["AttachmentPreview"] as AttachmentGetResponse;
                // Read back from the view model, the same object the page's bindings use.
                AttachmentGetResponse attachment = ((AttachmentPreviewPageViewModel)BindingContext).Agreement;
                Title = attachment.Text;
            }
        }
    }
}
