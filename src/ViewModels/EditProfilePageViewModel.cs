/*
 * Edits the signed-in user's profile. OnNavigatedTo builds UserProfile from the Member handed in
 * by the profile page, and the save command checks both names before PostProfile sends the fields.
 * PostProfile posts the text fields first. Only after a successful response does it upload the
 * photo whose path ChoosePhoto stored in FilePath, then it clears FilePath. IsSubmitted turns true
 * only when both steps succeed. UserProfileGetRequest holds the raw Member and is fetched again
 * when a Signature parameter arrives, while UserProfile keeps the typed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FileUploader.Abstractions;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// View model for the profile form: starts from the profile the profile page loaded, posts the
    /// changed fields, then uploads a newly chosen photo, and shows the submitted state.
    /// </summary>
    public class EditProfilePageViewModel : PersonBaseViewModel, INavigatedAware
    {
        #region Members

        private readonly IMedia _mediaService;
        private readonly IFileUploader _fileUploader;

        #endregion

        #region Properties

        /// <summary>
        /// Starts as an empty Member so it is never null before OnNavigatedTo assigns one.
        /// </summary>
        private Member _userProfileGetRequest = new Member();
        public Member UserProfileGetRequest
        {
            get => _userProfileGetRequest;
            set => SetProperty(ref _userProfileGetRequest, value);
        }

        private bool _isSubmitted;
        public bool IsSubmitted
        {
            get => _isSubmitted;
            set => SetProperty(ref _isSubmitted, value);
        }

        #endregion

        #region Commands

        public DelegateCommand OnChoosePhotoCommand { get; }

        public DelegateCommand OnSaveProfileCommand { get; }

        public DelegateCommand OnDoneCommand { get; }

        public DelegateCommand OnCancelCommand { get; }

        public DelegateCommand OnChangePasswordCommand { get; }

        public DelegateCommand OnEditSignatureCommand { get; }

        #endregion

        #region Constructors
        public EditProfilePageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService,
            IMedia media, IFileUploader fileUploader)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to " + AppConstants.EditProfilePageName);

            _mediaService = media;
            _fileUploader = fileUploader;

            // This resolves to the parameterless private ChoosePhoto below, which wraps the
            // inherited overload that takes IMedia.
            OnChoosePhotoCommand = new DelegateCommand(async () => await ChoosePhoto());
            OnSaveProfileCommand = new DelegateCommand(async () => await SaveProfile());
            OnDoneCommand = new DelegateCommand(async () => await NavigationService.GoBackAsync());
            OnCancelCommand = new DelegateCommand(async () => await Cancel());
            // Both commands open pages without parameters. OnNavigatedTo reacts when navigation
            // comes back carrying a Signature parameter.
            OnChangePasswordCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync(NavigationConstants.ChangePassword));
            OnEditSignatureCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync(NavigationConstants.EditSignature));
        }
        #endregion

        #region Methods
        /// <summary>
        /// The names are required, as at registration; nothing is sent while one is empty.
        /// </summary>
        private async Task SaveProfile()
        {
            // Taps during a save are ignored. IsBusy is raised below only after validation passes,
            // so a failed check never leaves it set.
            if (IsBusy)
            {
                return;
            }

            // Both flags are recomputed on every tap, so fixing one name clears its error next
            // time. Whitespace-only names count as empty here.
            UserProfile.FirstNameField.IsNotValid = string.IsNullOrWhiteSpace(UserProfile.FirstName);
            UserProfile.LastNameField.IsNotValid = string.IsNullOrWhiteSpace(UserProfile.LastName);
            if (UserProfile.FirstNameField.IsNotValid || UserProfile.LastNameField.IsNotValid)
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.RequiredFieldsError, AppResources.OkAlertButton);
                return;
            }

            IsBusy = true;
            await RunSafe(PostProfile());
        }

        private async Task PostProfile()
        {
            // The names are trimmed because validation accepts surrounding spaces. Trim cannot
            // meet a null, since null and blank names were rejected above. The other fields go as
            // entered.
            var response = await _apiManager.PostUserProfile(new UserProfilePostRequest
            {
                Firstname = UserProfile.FirstName.Trim(),
                Surname = UserProfile.LastName.Trim(),
                Occupation = UserProfile.Occupation,
                Organization = UserProfile.Organization,
                PhoneNumber = UserProfile.Phone,
                CountryId = UserProfile.Country,
                StateName = UserProfile.State,
                Region = UserProfile.City
            });
            // On failure the photo is not uploaded, and FilePath keeps the chosen picture for the
            // next attempt.
            if (!response.IsSuccessStatusCode)
            {
                await ShowError(await response.Content.ReadAsStringAsync());
                return;
            }

            // The picture goes up only with the saved profile, so cancelling the form drops it too.
            if (!string.IsNullOrEmpty(FilePath))
            {
                // The bearer token is read from Settings at this moment. The result carries its
                // own StatusCode and Message rather than an HTTP response.
                var upload = await UploadProfilePicture(_fileUploader, FilePath, Settings.UserAuthBearerToken);
                // Only exactly 200 counts as success. The text fields are already saved by now, so
                // a failed upload leaves them stored with IsSubmitted false.
                if (upload.StatusCode != 200)
                {
                    await ShowError(upload.Message);
                    return;
                }
                // Cleared so that a later save in the same visit does not upload the same file
                // again.
                FilePath = null;
            }

            Analytics.TrackEvent("User Updated Profile");
            IsSubmitted = true;
        }

        /// <summary>
        /// Hides any loading dialog before the error, so the message is not shown under a loading
        /// indicator.
        /// </summary>
        private async Task ShowError(string response)
        {
            AcrPageDialog.HideLoading();
            await ShowApiError(response);
        }

        /// <summary>
        /// Shows the chosen photo at once and keeps its path for the upload on save.
        /// </summary>
        private async Task ChoosePhoto()
        {
            var photo = await ChoosePhoto(_mediaService);
            // Null means the user backed out, so the current picture stays.
            if (photo != null)
            {
                // FilePath feeds the upload on save. UserProfile.Image points at the local file so
                // it shows before any upload.
                FilePath = photo.Path;
                UserProfile.Image = photo.Path;
            }
        }

        private async Task Cancel()
        {
            // Declining keeps the page and its unsaved edits. The message uses the
            // CancelChangePassword resource.
            var answer = await PageDialogService.DisplayAlertAsync(AppResources.CancelAlertTitle, AppResources.CancelChangePassword, AppResources.AcceptAlertButton, AppResources.CancelAlertButton);
            if (answer)
            {
                // The chosen photo is dropped along with the page because it was never uploaded.
                await NavigationService.GoBackAsync();
            }
        }
        #endregion

        #region Interface Implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// The profile comes from the profile page. Back from the signature pad with a new
        /// signature, only the signature is reloaded, so the form keeps what was typed.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // A null Member counts as no Member, so navigation falls through to the signature
            // check.
            if (parameters.TryGetValue(NavigationDataConstants.UserProfile, out Member member) && member != null)
            {
                UserProfileGetRequest = member;
                // The static converter on UserProfilePageViewModel makes both pages map a Member
                // the same way.
                UserProfile = UserProfilePageViewModel.ToUserProfile(member);
                // Both name fields get the same full-name message. The alert in SaveProfile uses
                // RequiredFieldsError instead.
                UserProfile.FirstNameField.NotValidMessageError = AppResources.FullNameValidation;
                UserProfile.LastNameField.NotValidMessageError = AppResources.FullNameValidation;
            }
            else if (parameters.ContainsKey(NavigationDataConstants.Signature))
            {
                // OnNavigatedTo is async void, so the navigation that called it cannot wait for
                // this reload to finish.
                await RunSafe(ReloadSignature());
            }
        }

        private async Task ReloadSignature()
        {
            // A failed response is ignored silently, and the previous Member stays.
            var response = await _apiManager.GetUserProfile();
            if (response.IsSuccessStatusCode)
            {
                var body = await response.Content.ReadAsStringAsync();
                // The JSON is parsed on a worker thread. Assigning through SetProperty raises the
                // change for anything bound to UserProfileGetRequest.
                UserProfileGetRequest = await Task.Run(() => JsonConvert.DeserializeObject<Member>(body));
            }
        }

        #endregion
    }
}
