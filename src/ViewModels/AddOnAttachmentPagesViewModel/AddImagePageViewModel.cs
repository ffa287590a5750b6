/*
 * Lets the user attach a photo to an agreement by taking one with the camera or picking one from
 * the gallery, then naming it and uploading it. The chosen file path is held in ImageSelected,
 * which otherwise holds a placeholder image name, and CanUpload compares against that placeholder
 * to enable the upload command. The agreement arrives through navigation parameters in
 * OnNavigatedTo and must be set before an upload, since its Id is read then. Upload runs as
 * UploadSelected (checks, name prompt) → OnUploadImageCommand → OnUploadImage (API call, go back,
 * toast).
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalreVo.Helpers;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels.AddOnAttachmentPagesViewModel
{
    public class AddImagePageViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Injected media picker and camera service, used only by AddImage.
        /// </summary>
        private IMedia _mediaService;

        /// <summary>
        /// Placeholder image shown when nothing is chosen; it doubles as the "no file" marker that
        /// CanUpload, UploadSelected and DeleteImageSelected compare against.
        /// </summary>
        private const string defaultImagePlaceholder = "ic_pictures_120";
        private DelegateCommand _addImageCommand;
        private DelegateCommand _deleteImageCommand;
        private DelegateCommand _onUploadImageCommand;
        private DelegateCommand _onUploadCommand;
        /// <summary>
        /// Holds either the placeholder name or the local path of the picked or taken photo; that
        /// path is what gets uploaded.
        /// </summary>
        private string _imageSelected = defaultImagePlaceholder;
        private AgreementGetResponse _agreement;
        private string _text;
        private string _addImageButtonText = AppResources.AddImage;
        
        public DelegateCommand AddImageCommand
        {
            get => _addImageCommand;
            set
            {
                if (Equals(_addImageCommand, value)) return;
                _addImageCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand DeleteImageCommand
        {
            get => _deleteImageCommand;
            set
            {
                if (Equals(_deleteImageCommand, value)) return;
                _deleteImageCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnUploadImageCommand
        {
            get => _onUploadImageCommand;
            set
            {
                if (Equals(_onUploadImageCommand, value)) return;
                _onUploadImageCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnUploadCommand
        {
            get => _onUploadCommand;
            set
            {
                if (Equals(_onUploadCommand, value)) return;
                _onUploadCommand = value;
                RaisePropertyChanged();
            }
        }

        public string ImageSelected
        {
            get => _imageSelected;
            set
            {
                if (string.Equals(_imageSelected, value, StringComparison.Ordinal)) return;
                _imageSelected = value;
                // Raising CanUpload here is what makes ObservesCanExecute re-query
                // OnUploadCommand, so the upload button enables or disables as soon as an image is
                // chosen or cleared.
                RaisePropertyChanged(nameof(CanUpload));
                RaisePropertyChanged();
            }
        }

        public AgreementGetResponse Agreement
        {
            get => _agreement;
            set
            {
                if (Equals(_agreement, value)) return;
                _agreement = value;
                RaisePropertyChanged();
            }
        }

        public string Text
        {
            get => _text;
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal)) return;
                _text = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// False only while ImageSelected still equals the placeholder, e.g. at start or after
        /// DeleteImageSelected; any real file path makes it true.
        /// </summary>
        public bool CanUpload => !ImageSelected.Equals(defaultImagePlaceholder);

        public string AddImageButtonText
        {
            get => _addImageButtonText;
            set
            {
                if (string.Equals(_addImageButtonText, value, StringComparison.Ordinal)) return;
                _addImageButtonText = value;
                RaisePropertyChanged();
            }
        }

        public AddImagePageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService, IMedia media) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("User Navigated to Add Agreement Image Attachment Page");
            _mediaService = media;
            AddImageCommand = new DelegateCommand(AddImage);
            DeleteImageCommand = new DelegateCommand(DeleteImageSelected);
            // The upload task is wrapped in RunSafe from the base view model, and UploadSelected
            // triggers this command after it has collected a name.
            OnUploadImageCommand = new DelegateCommand(async () => await RunSafe(OnUploadImage()));
            // ObservesCanExecute ties the command's enabled state to CanUpload, re-evaluated
            // whenever PropertyChanged fires for CanUpload.
            OnUploadCommand = new DelegateCommand(UploadSelected).ObservesCanExecute(() => CanUpload);
        }

        /// <summary>
        /// Two-step upload: with no image it only shows a 3-second toast; otherwise it asks for a
        /// name and, if confirmed with non-empty text, stores it in Text and runs the upload
        /// command.
        /// </summary>
        private async void UploadSelected()
        {
            if (ImageSelected == defaultImagePlaceholder)
            {
                AcrPageDialog.Toast(AppResources.MustSelectAFile ?? "", TimeSpan.FromSeconds(3));
            }
            else
            {
                // Text must be set before OnUploadImageCommand runs, because OnUploadImage reads
                // Text as the attachment name.
                var prompt = await AcrPageDialog.PromptAsync("", AppResources.InsertName, AppResources.Ok, AppResources.Cancel);
                // A cancelled prompt or an empty name ends here without uploading.
                if (prompt.Ok && !string.IsNullOrEmpty(prompt.Text))
                {
                    Text = prompt.Text;
                    OnUploadImageCommand.Execute();
                }
            }
        }

        /// <summary>
        /// Sends the selected file as a Picture attachment of the current agreement and, on a
        /// non-null API result, returns to the previous page and toasts. A null result leaves the
        /// user on this page, and any exception is reported to App Center Crashes and not rethrown.
        /// </summary>
        private async Task OnUploadImage()
        {
            try
            {
                // Agreement must already have been set by OnNavigatedTo; its Id selects which
                // agreement receives the file.
                var result =
                    await _apiManager.UploadAgrementAttachment(Agreement.Id, Text, AgreementAttachmentType.Picture, ImageSelected);
                if (result != null)
                {
                    // Navigation back happens before the toast, so the confirmation is shown over
                    // the previous page.
                    await NavigationService.GoBackAsync();
                    AcrPageDialog.Toast($"{AgreementAttachmentType.Picture} {AppResources.Uploaded}",
                        TimeSpan.FromSeconds(3));
                }
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Offers take-photo or pick-photo in an action sheet and, on success, stores the file path
        /// in ImageSelected and switches the button text to "change image". Permission refusals are
        /// logged and shown as an alert; on iOS the user may jump to the app's settings.
        /// </summary>
        private async void AddImage()
        {
            string answer =  await PageDialogService.DisplayActionSheetAsync(AppResources.TakeOrPickPhotoTitle,
                AppResources.CancelAlertTitle, null, AppResources.TakePhoto,
                AppResources.PickPhoto);

            // A null answer ends here; any other answer, such as the cancel button text, matches
            // neither branch below and also does nothing.
            if (answer == null) return;

            if (answer.Equals(AppResources.TakePhoto))
            {
                try
                {
                    // Both checks must pass, otherwise a "no camera" alert is shown instead of
                    // opening the camera.
                    if (_mediaService.IsCameraAvailable && _mediaService.IsTakePhotoSupported)
                    {
                        //-- Use media plugin
                        var image = await _mediaService.TakePhotoAsync(
                            new StoreCameraMediaOptions
                            {
                                Directory = "JalreVo",
                                SaveToAlbum = true,
                                CompressionQuality = 75,
                                CustomPhotoSize = 50,
                                PhotoSize = PhotoSize.MaxWidthHeight,
                                MaxWidthHeight = 2000,
                                DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Front
                            });

                        // A null image means the user backed out of the camera, so the current
                        // selection and button text stay as they were.
                        if (image != null)
                        {
                            ImageSelected = image.Path;
                            AddImageButtonText = AppResources.ChangeImage;
                        }
                    }
                    else
                    {
                        await PageDialogService.DisplayAlertAsync(AppResources.NoCameraAlertTitle, AppResources.NoCameraError,
                            AppResources.OkAlertButton);
                    }
                }
                catch (MediaPermissionException e)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                    // Only iOS gets the option to open the app's settings page; other platforms
                    // get a plain alert.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        var goToSetting = await PageDialogService.DisplayAlertAsync(AppResources.PermissionRejected,
                            AppResources.PermissionRejectedContent, AppResources.Enabled, AppResources.Cancel);
                        if (goToSetting)
                        {
                            AppInfo.ShowSettingsUI();
                        }
                    }
                    else
                    {
                        await PageDialogService.DisplayAlertAsync(AppResources.PermissionRejected, AppResources.PermissionRejectedContent, AppResources.Ok);
                    }
                }
            }
            else if (answer.Equals(AppResources.PickPhoto))
            {
                try
                {
                    // When picking isn't supported, a "no photos" alert is shown instead.
                    if (_mediaService.IsPickPhotoSupported)
                    {
                        var image = await _mediaService.PickPhotoAsync(
                            new PickMediaOptions
                            {
                                PhotoSize = PhotoSize.Medium
                            });
                        // As with the camera, a null result keeps the previous selection.
                        if (image != null)
                        {
                            ImageSelected = image.Path;
                            AddImageButtonText = AppResources.ChangeImage;
                        }
                    }
                    else
                    {
                        await PageDialogService.DisplayAlertAsync(AppResources.NoPhotosAlertTitle,
                            AppResources.NoPhotosPermissionError, AppResources.OkAlertButton);
                    }
                }
                catch (MediaPermissionException e)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                    if (Device.RuntimePlatform == "iOS")
                    {
                        var goToSetting = await PageDialogService.DisplayAlertAsync(AppResources.PermissionRejected,
                            AppResources.PermissionRejectedContent, AppResources.Enabled, AppResources.Cancel);
                        if (goToSetting)
                        {
                            AppInfo.ShowSettingsUI();
                        }
                    }
                    else
                    {
                        await PageDialogService.DisplayAlertAsync(AppResources.PermissionRejected, AppResources.PermissionRejectedContent, AppResources.Ok);
                    }
                }
            }
        }

        /// <summary>
        /// Resets to the no-image state; the ImageSelected setter also raises CanUpload, which
        /// disables the upload command.
        /// </summary>
        private void DeleteImageSelected()
        {
            ImageSelected = defaultImagePlaceholder;
            AddImageButtonText = AppResources.AddImage;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Reads the agreement passed under the "Agreement" key; a value of another type becomes
        /// null through the as cast, and a missing key leaves Agreement unchanged.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Agreement"))
            {
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }
        }
    }
}
