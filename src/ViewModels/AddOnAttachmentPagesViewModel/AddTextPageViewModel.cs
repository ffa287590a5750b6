/*
 * Collects free text for the agreement and uploads it as a text attachment. OnSave checks that
 * Text is not empty, prompts for a title and executes OnSaveAsyncCommand, which runs SaveAsync
 * through RunSafe. SaveAsync sends Agreement.Id, Title and the text, then goes back and shows a
 * toast. The agreement arrives through OnNavigatedTo and has to be set before a save.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;
using JalreVo.ViewModels;

namespace JalreVo.ViewModels.AddOnAttachmentPagesViewModel
{
    public class AddTextPageViewModel : BaseViewModel, INavigatedAware
    {
        DelegateCommand onSaveCommand;

        public DelegateCommand OnSaveCommand
        {
            get => onSaveCommand;
            set => SetProperty(ref onSaveCommand, value);
        }
        DelegateCommand onSaveAsyncCommand;

        public DelegateCommand OnSaveAsyncCommand
        {
            get => onSaveAsyncCommand;
            set => SetProperty(ref onSaveAsyncCommand, value);
        }
        AgreementGetResponse agreement;

        public AgreementGetResponse Agreement
        {
            get => agreement;
            set => SetProperty(ref agreement, value);
        }
        string text;

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }
        string title;

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public AddTextPageViewModel(INavigationService navigationService, IApiManager apiManager,
           IUserDialogs userDialogs, IPageDialogService pageDialogService)
          : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Add Agreement Text Attachment Page");
            OnSaveCommand = new DelegateCommand(OnSave);
            OnSaveAsyncCommand = new DelegateCommand(async () => await RunSafe(SaveAsync(), true, null));
        }

        private async void OnSave()
        {

            // Null or empty text shows an alert, and the name prompt is never shown.
            if (string.IsNullOrEmpty(Text))
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.FielTextRequired, AppResources.OkAlertButton);
            }
            else
            {
                var result = await AcrPageDialog.PromptAsync("", title: AppResources.InsertName, AppResources.Ok, AppResources.Cancel, "");
                // A cancelled prompt or empty name stops here; Title is only set right before the
                // upload starts.
                if (result.Ok && !string.IsNullOrEmpty(result.Text))
                {
                    Title = result.Text;
                    OnSaveAsyncCommand.Execute();
                }
            }
        }

        private async Task SaveAsync()
        {
            // For text, the content travels in the same argument the PDF page uses for its file
            // path, and no coordinates are sent.
            var response = await _apiManager.UploadAgrementAttachment(Agreement.Id, Title, AgreementAttachmentType.Text, Text, null);
            // With a null response the page stays open and the typed text is kept for another try.
            if (response != null)
            {
                await NavigationService.GoBackAsync();
                AcrPageDialog.Toast($"{AgreementAttachmentType.Text} {AppResources.Uploaded}", TimeSpan.FromSeconds(3));
            }
        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Agreement is only replaced when the key is present; a value of another type becomes
            // null through the as cast.
            if (parameters.ContainsKey("Agreement"))
            {
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }
        }
    }
}
