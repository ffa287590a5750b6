/*
 * Lets the user pick a file, name it and upload it as a file attachment of the agreement received
 * through navigation. SelectFile fills FilePath, FileName and FileSelected. Once FileSelected
 * moves off the placeholder, CanUpload turns true and OnUploadCommand, which observes it, becomes
 * executable. UploadSelected prompts for a name and then executes OnUploadImageCommand, which
 * wraps OnUploadFileAsync in RunSafe and sends Agreement.Id, FileName and FilePath.
 * DeleteFileSelected puts the picture, name and button text back to their starting values.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.FilePicker.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Text;
using System.Threading.Tasks;
using JalreVo.Helpers;
using JalreVo.Managers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;
using JalreVo.ViewModels;

namespace JalreVo.ViewModels.AddOnAttachmentPagesViewModel
{
    public class AddPdfPageViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Image shown while no file is chosen; CanUpload and UploadSelected both compare against
        /// it, so it also marks "nothing selected".
        /// </summary>
        private const string defaultFilePlaceholder = "ic_pdf_120.png";
        string addFileButtonText = AppResources.AddPdf;
        private IFilePicker FilePickerService;
        private IMediaManager MediaManager;
        DelegateCommand addImageCommand;

        public DelegateCommand AddImageCommand
        {
            get => addImageCommand;
            set => SetProperty(ref addImageCommand, value);
        }
        DelegateCommand deleteImageCommand;

        public DelegateCommand DeleteImageCommand
        {
            get => deleteImageCommand;
            set => SetProperty(ref deleteImageCommand, value);
        }
        DelegateCommand onUploadCommand;

        public DelegateCommand OnUploadCommand
        {
            get => onUploadCommand;
            set => SetProperty(ref onUploadCommand, value);
        }
        DelegateCommand onUploadImageCommand;

        public DelegateCommand OnUploadImageCommand
        {
            get => onUploadImageCommand;
            set => SetProperty(ref onUploadImageCommand, value);
        }
        string fileSelected = defaultFilePlaceholder;

        public string FileSelected
        {
            get => fileSelected;
            set
            {
                // Equal values return early and raise nothing; otherwise CanUpload is raised as
                // well because it is derived from this value, which lets the upload command
                // re-query its enabled state.
                if (fileSelected == value)
                    return;
                fileSelected = value;
                RaisePropertyChanged(nameof(CanUpload));
                RaisePropertyChanged(nameof(FileSelected));
            }
        }
        string fileName;

        public string FileName
        {
            get => fileName;
            set => SetProperty(ref fileName, value);
        }
        string filePath;

        public string FilePath
        {
            get => filePath;
            set => SetProperty(ref filePath, value);
        }
        AgreementGetResponse agreement;

        public AgreementGetResponse Agreement
        {
            get => agreement;
            set => SetProperty(ref agreement, value);
        }

        public bool CanUpload
        {
            get
            {
                // Any value other than the placeholder counts as selected, e.g. "Ic_file" after a
                // pick gives true, and DeleteFileSelected brings it back to false.
                return !FileSelected.Equals(defaultFilePlaceholder);
            }
        }

 

        public string AddFileButtonText
        {
            get => addFileButtonText;
            set => SetProperty(ref addFileButtonText, value);
        }

        public AddPdfPageViewModel(INavigationService navigationService, IApiManager apiManager,
         IUserDialogs userDialogs, IPageDialogService pageDialogService,
         IFilePicker filePicker, IMediaManager mediaManager)
         : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Add Agreement File Attachment Page");
            FilePickerService = filePicker;
            MediaManager = mediaManager;
            AddImageCommand = new DelegateCommand(SelectFile);
            DeleteImageCommand = new DelegateCommand(DeleteFileSelected);
            // ObservesCanExecute ties the command's enabled state to CanUpload, refreshed by the
            // notification raised in the FileSelected setter.
            OnUploadCommand = new DelegateCommand(UploadSelected).ObservesCanExecute(() => CanUpload);
            // The upload runs through the base class's RunSafe; UploadSelected only starts it by
            // executing this command after the name prompt.
            OnUploadImageCommand = new DelegateCommand(async () => await RunSafe(OnUploadFileAsync(), true, null));
        }

        private async void UploadSelected()
        {
            // Second guard besides CanUpload: if the command still runs with no file chosen, only
            // a toast is shown.
            if (FileSelected == defaultFilePlaceholder)
            {
                AcrPageDialog.Toast(AppResources.MustSelectAFile ?? "", TimeSpan.FromSeconds(3));
            }
            else
            {
                var result = await AcrPageDialog.PromptAsync("", title: AppResources.InsertName, AppResources.Ok, AppResources.Cancel, "");
                // Cancel or an empty name ends here without uploading; an accepted name overwrites
                // the file's own name set in SelectFile.
                if (result.Ok && !string.IsNullOrEmpty(result.Text))
                {
                    FileName = result.Text;
                    OnUploadImageCommand.Execute();
                }
            }
        }

        private async Task OnUploadFileAsync()
        {
            // Agreement comes from OnNavigatedTo and FilePath is the path resolved in SelectFile;
            // a file attachment sends no coordinates.
            var response = await _apiManager.UploadAgrementAttachment(Agreement.Id, FileName, AgreementAttachmentType.File, FilePath, null);
            // A null response leaves the page open with no toast; on success the page goes back
            // first and the toast follows.
            if (response != null)
            {
                await NavigationService.GoBackAsync();
                AcrPageDialog.Toast($"{AgreementAttachmentType.File} {AppResources.Uploaded}", TimeSpan.FromSeconds(3));
            }
        }

        private async void SelectFile()
        {
            try
            {
                var file = await FilePickerService.PickFile();
                // Cancelling the picker gives null and leaves the current selection untouched.
                if (file == null)
                    return;

                FilePath = file.FilePath;
                // The picker's path is replaced by the one MediaManager resolves for it, and that
                // resolved path is what the upload sends.
                FilePath = MediaManager.GetActualPathFromFile(FilePath);
                var text = Encoding.UTF8.GetString(file.DataArray, 0, file.DataArray.Length);
                FileName = file.FileName;

                FileSelected = "Ic_file";
                AddFileButtonText = AppResources.ChangePdf;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine("Exception choosing file: " + ex.ToString());
            }
        }

        private void DeleteFileSelected()
        {
            // Going back to the placeholder turns CanUpload false and disables OnUploadCommand.
            FileSelected = defaultFilePlaceholder;
            FileName = "";
            AddFileButtonText = AppResources.AddPdf;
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
