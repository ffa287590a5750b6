/*
 * Uploads a drawn signature image and returns to the previous page. The view passes the image
 * bytes to OnSaveSignatureCommand, which stores them in SignatureImage and triggers
 * OnUploadSignatureCommand. That command runs SaveSignature through RunSafe, which sends the bytes
 * as a file upload with the stored bearer token. An HTTP 200 reply toasts success and navigates
 * back with "Signature" set to true; any other status shows a failure toast and the page stays
 * open.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FileUploader;
using Plugin.FileUploader.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using JalreVo.Helpers;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    public class EditSignaturePadPageViewModel : BaseViewModel
    {
        private DelegateCommand _onCancelCommand;
        public DelegateCommand OnCancelCommand
        {
            get => _onCancelCommand;
            set => SetProperty(ref _onCancelCommand, value);
        }

        private ICommand _onUploadSignatureCommand;
        public ICommand OnUploadSignatureCommand
        {
            get => _onUploadSignatureCommand;
            set => SetProperty(ref _onUploadSignatureCommand, value);
        }

        private ICommand _onSaveSignatureCommand;
        public ICommand OnSaveSignatureCommand
        {
            get => _onSaveSignatureCommand;
            set => SetProperty(ref _onSaveSignatureCommand, value);
        }

        private bool _canCancel = true;
        public bool CanCancel
        {
            get => _canCancel;
            set => SetProperty(ref _canCancel, value);
        }

        /// <summary>
        /// Holds the latest bytes passed in by OnSaveSignature, which SaveSignature uploads.
        /// </summary>
        private byte[] _signatureImage;
        public byte[] SignatureImage
        {
            get => _signatureImage;
            set => SetProperty(ref _signatureImage, value);
        }

        public EditSignaturePadPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Edit Signature Page");

            OnCancelCommand = new DelegateCommand(async () => await NavigationService.GoBackAsync());

            OnUploadSignatureCommand = new DelegateCommand(async () => await RunSafe(SaveSignature(), false));

            // A Xamarin.Forms Command typed on byte[], so the view supplies the signature image as
            // the command parameter.
            OnSaveSignatureCommand = new Command<byte[]>(OnSaveSignature);

            OnCancelCommand = new DelegateCommand(async () =>
            {
                // CanCancel is false while the confirmation is open and the predicate reads it. It
                // is restored after the dialog closes, whether or not the user leaves.
                CanCancel = false;
                await Cancel();
                CanCancel = true;
            }, () =>
            {
                return CanCancel;
            });
        }

        private async Task Cancel()
        {
            var response = await PageDialogService.DisplayAlertAsync(AppResources.CancelAlertTitle, AppResources.CancelSignaturePadUpdate, AppResources.AcceptAlertButton, AppResources.CancelAlertButton);

            if (response)
            {
                await NavigationService.GoBackAsync();
            }
        }

        private async Task SaveSignature()
        {
            var fileUploader = CrossFileUploader.Current;

            // The upload address is the configured API base joined directly to the upload path.
            var apiUrl = Config.JalreVoApiUrl + Config.UploadSignatureUrl;

            // Wraps the bytes as a single file part, with the form field name and file name it is
            // sent under.
            var fileToUpload =
                new FileBytesItem("signaturePicture", SignatureImage, "Signature.png");

            var headerValues = new Dictionary<string, string>();

            // The stored token is sent unchanged as the Authorization header value.
            headerValues.Add("Authorization", Settings.UserAuthBearerToken);

            var response = await fileUploader.UploadFileAsync(apiUrl, fileToUpload, headerValues);

            // Only status 200 counts as success. For example, a 201 reply shows the failure toast
            // and keeps the user on the page.
            if (response.StatusCode != 200)
            {
                AcrPageDialog.Toast(AppResources.SignatureUpdateFailedError, TimeSpan.FromSeconds(3));
            }
            else
            {
                var navigationParams = new NavigationParameters();
                // Tells the page being returned to that a new signature was uploaded.
                navigationParams.Add("Signature", true);

                AcrPageDialog.Toast(AppResources.SignatureUpdateSuccess, TimeSpan.FromSeconds(3));

                await NavigationService.GoBackAsync(navigationParams);
            }
        }

        private void OnSaveSignature(byte [] signatureImage)
        {
            try
            {
                SignatureImage = signatureImage;
                // Execute does not await the upload. This catch sees only exceptions thrown before
                // the command's first await, and later failures are left to RunSafe.
                OnUploadSignatureCommand.Execute(null);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }
    }
}
