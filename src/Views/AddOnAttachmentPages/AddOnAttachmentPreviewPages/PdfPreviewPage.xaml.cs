/*
 * Shows a PDF attachment passed in through Prism navigation, and opens its location with the
 * device when the page's button is clicked. Initialize stores the AttachmentGetResponse on the
 * view model, titles the page from its Text and keeps its Path for Handle_Clicked.
 */
using System;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalreVo.Models.Requests;
using JalreVo.Services;
using JalreVo.ViewModels.AddOnAttachmentPagesViewModel;
using JalreVo.ViewModels.ViewPagesViewModel;
using JalreVo.Views.OnBoardingPages;

namespace JalreVo.Views.AddOnAttachmentPages.AddOnAttachmentPreviewPages
{
    public partial class PdfPreviewPage : ContentPage, IInitialize
    {
        /// <summary>
        /// Set only in Initialize, so it stays null without the "AttachmentPreview" key, and new
        /// Uri then throws on click.
        /// </summary>
        string path;
        public PdfPreviewPage()
        {
            InitializeComponent();
        }

        public void Initialize(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("AttachmentPreview"))
            {
                ((AttachmentPreviewPageViewModel)BindingContext).Agreement = parameters["AttachmentPreview"] as AttachmentGetResponse;
                AttachmentGetResponse attachment = ((AttachmentPreviewPageViewModel)BindingContext).Agreement;
                Title = attachment.Text;
                path = attachment.Path;
            }
        }

        public void Handle_Clicked(object sender, System.EventArgs e)
        {
            Device.OpenUri(new Uri(path));
        }
    }
}
