using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FileUploader.Abstractions;
using Plugin.Media.Abstractions;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Xamarin.Forms;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// Base of the page view models: the services every page uses, the busy flag, title and icon,
    /// and RunSafe, through which pages run their server calls.
    /// </summary>
    public class BaseViewModel : BindableBase
    {
        #region Members

        protected INavigationService NavigationService { get; }

        protected IApiManager _apiManager;

        protected IUserDialogs AcrPageDialog { get; }

        protected IPageDialogService PageDialogService { get; }

        #endregion

        #region Properties

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _icon;
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        #endregion

        #region Constructors
        public BaseViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            _apiManager = apiManager;
            AcrPageDialog = userDialogs;
            // Some pages pass null although they were given a dialog service, yet still show
            // alerts, so fall back to the app's own.
            PageDialogService = pageDialogService
                ?? ((Prism.Unity.PrismApplication)Application.Current).Container.Resolve<IPageDialogService>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Awaits a page's work with the loading mask shown (unless showLoading is false). A
        /// failure is tracked and told to the user with an alert once the mask is gone; either way
        /// IsBusy ends false, since the work often sets it and a failure skips its own reset.
        /// </summary>
        public async Task RunSafe(Task task, bool showLoading = true, string loadingMessage = null)
        {
            Exception failure = null;
            try
            {
                if (showLoading)
                {
                    AcrPageDialog.ShowLoading(loadingMessage);
                }
                await task;
            }
            catch (Exception ex)
            {
                failure = ex;
                Crashes.TrackError(ex);
            }
            finally
            {
                if (showLoading)
                {
                    AcrPageDialog.HideLoading();
                }
                IsBusy = false;
            }

            if (failure != null)
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.ErrorLoadingData, AppResources.OkAlertButton);
            }
        }

        /// <summary>
        /// Shows the first entry of the server's {"Errors":[…]} body, else the general load error.
        /// </summary>
        protected async Task ShowApiError(string response)
        {
            var errors = await Task.Run(() => JsonConvert.DeserializeObject<JalreVoApiError>(response));
            await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, errors?.Errors?.FirstOrDefault() ?? AppResources.ErrorLoadingData, AppResources.OkAlertButton);
        }

        /// <summary>
        /// Uploads the photo at the path as the profile picture of the account the bearer token
        /// ("Bearer …") names.
        /// </summary>
        protected static Task<FileUploadResponse> UploadProfilePicture(IFileUploader fileUploader, string path, string bearerToken) =>
            fileUploader.UploadFileAsync(Config.JalreVoApiUrl + Config.UploadImageUrl,
                new FilePathItem(AppConstants.UploadProfilePictureFilePath, path),
                new Dictionary<string, string> { { AppConstants.AuthorizationHeader, bearerToken } });

        /// <summary>
        /// Asks whether to take or pick a photo and returns it; null when the user backed out, has
        /// no camera or refused the permission (each told with an alert).
        /// </summary>
        protected async Task<MediaFile> ChoosePhoto(IMedia mediaService)
        {
            var answer = await PageDialogService.DisplayActionSheetAsync(AppResources.TakeOrPickPhotoTitle,
                AppResources.CancelAlertTitle, null, AppResources.TakePhoto, AppResources.PickPhoto);

            try
            {
                if (answer == AppResources.TakePhoto)
                {
                    if (!mediaService.IsCameraAvailable || !mediaService.IsTakePhotoSupported)
                    {
                        await PageDialogService.DisplayAlertAsync(AppResources.NoCameraAlertTitle, AppResources.NoCameraError, AppResources.OkAlertButton);
                        return null;
                    }

                    return await mediaService.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = AppConstants.AppMediaDirectory,
                        PhotoSize = PhotoSize.Medium,
                        DefaultCamera = CameraDevice.Front
                    });
                }
                if (answer == AppResources.PickPhoto)
                {
                    return await mediaService.PickPhotoAsync(new PickMediaOptions { PhotoSize = PhotoSize.Medium });
                }
            }
            catch (MediaPermissionException e)
            {
                Crashes.TrackError(e);
                await PageDialogService.DisplayAlertAsync(AppResources.PermissionRejected, AppResources.PermissionRejectedContent, AppResources.Ok);
            }
            return null;
        }
        #endregion
    }
}
