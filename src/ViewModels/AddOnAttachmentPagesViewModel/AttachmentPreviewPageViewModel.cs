/*
 * Shows one attachment passed in from the briefcase list and lets the user delete it.
 * OnNavigatedTo stores the AttachmentPreview parameter in Agreement. DeleteImageCommand runs
 * DeleteAsync through RunSafe, which deletes by that attachment's Id and goes back on success.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;
using JalreVo.ViewModels;

namespace JalreVo.ViewModels.AddOnAttachmentPagesViewModel
{
    public class AttachmentPreviewPageViewModel : BaseViewModel, INavigatedAware
    {
        DelegateCommand deleteImageCommand;

        public DelegateCommand DeleteImageCommand
        {
            get => deleteImageCommand;
            set => SetProperty(ref deleteImageCommand, value);
        }
        AttachmentGetResponse agreement;

        public AttachmentGetResponse Agreement
        {
            get => agreement;
            set => SetProperty(ref agreement, value);
        }

        public AttachmentPreviewPageViewModel(INavigationService navigationService, IApiManager apiManager,
           IUserDialogs userDialogs, IPageDialogService pageDialogService)
          : base(navigationService, apiManager, userDialogs, null)
        {
            Analytics.TrackEvent("User Navigated to Preview Agreement Attachment Page");
            DeleteImageCommand = new DelegateCommand(async () => await RunSafe(DeleteAsync(), true, null));
        }

        private async Task DeleteAsync()
        {
            var addonsResponse = await _apiManager.DeleteAgrementAttachment(Agreement.Id);
            var response = await addonsResponse.Content.ReadAsStringAsync();
            // Only the status code decides the outcome; a failed status keeps the page open and
            // shows a five-second toast.
            if (addonsResponse.IsSuccessStatusCode)
            {
                await NavigationService.GoBackAsync();
            }
            else
            {
                AcrPageDialog.Toast(AppResources.ErrorDeletingAttachment, TimeSpan.FromSeconds(5));
            }
        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The key matches the one HandleItemTapped in the briefcase list sends; without it
            // Agreement is left unset.
            if (parameters.ContainsKey("AttachmentPreview"))
            {
                Agreement = parameters["AttachmentPreview"] as AttachmentGetResponse;
                var type = Agreement.NavPage.Equals("PlacePreviewPage");
            }
        }
    }
}
