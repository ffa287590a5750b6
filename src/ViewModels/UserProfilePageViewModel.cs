/*
 * Loads the signed-in user's profile on every navigation to the page. It keeps the server's Member
 * as UserProfileGetRequest, and ToUserProfile converts it into the UserProfile the person view
 * binds to. The read-only properties are computed from those two objects and raise nothing
 * themselves, so LoadProfile raises each by name after a load. The edit command flips IsEdit and
 * the button text; the others open the edit forms, and only the profile form receives the Member.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// View model for the signed-in user's profile: shows what the server holds, and in edit mode
    /// leads to the forms that change the profile, the password, the secret question and the
    /// signature. It reloads each time it is shown, so it reflects what those forms saved.
    /// </summary>
    public class UserProfilePageViewModel : PersonBaseViewModel, INavigatedAware
    {
        #region Properties

        private Member _userProfileGetRequest = new Member();
        /// <summary>
        /// The profile as the server sent it; the edit form starts from it.
        /// </summary>
        public Member UserProfileGetRequest
        {
            get => _userProfileGetRequest;
            set => SetProperty(ref _userProfileGetRequest, value);
        }

        /// <summary>
        /// Read from the converted UserProfile, while the other values below read the Member
        /// directly.
        /// </summary>
        public string Organization => UserProfile.Organization;

        public string SecretQuestion => UserProfileGetRequest.SecretQuestion;

        public string Signature => UserProfileGetRequest.Signature;

        /// <summary>
        /// Counters may be null, for example before any load, and each counter then shows 0.
        /// </summary>
        public int ResponseTime => UserProfileGetRequest.Counters?.AverageResponseTime ?? 0;

        public int AgreementsCounter => UserProfileGetRequest.Counters?.AgreementsCounter ?? 0;

        public int DiscussionCounter => UserProfileGetRequest.Counters?.MessagesCounter ?? 0;

        public int ExecutedCounters => UserProfileGetRequest.Counters?.Counter ?? 0;

        /// <summary>
        /// The toolbar item's text: it switches to editing and back.
        /// </summary>
        public string EditProfile => IsEdit ? AppResources.DoneButton : AppResources.EditButton;

        #endregion

        #region Commands

        public DelegateCommand OnEditProfileCommand { get; }

        public DelegateCommand OnEditProfileFormCommand { get; }

        public DelegateCommand OnChangePasswordCommand { get; }

        public DelegateCommand OnChangeSecretQuestionCommand { get; }

        public DelegateCommand OnEditSignatureCommand { get; }

        #endregion

        #region Constructors
        public UserProfilePageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to " + AppConstants.UserProfilePageName);

            OnEditProfileCommand = new DelegateCommand(() =>
            {
                IsEdit = !IsEdit;
                // EditProfile is computed from IsEdit, so its change has to be raised here.
                RaisePropertyChanged(nameof(EditProfile));
            });
            // Passes the Member under the UserProfile key; the other forms get no parameters.
            OnEditProfileFormCommand = new DelegateCommand(async () =>
                await NavigationService.NavigateAsync(NavigationConstants.EditProfile, new NavigationParameters { { NavigationDataConstants.UserProfile, UserProfileGetRequest } }));
            OnChangePasswordCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync(NavigationConstants.ChangePassword));
            OnChangeSecretQuestionCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync(NavigationConstants.ChangeSecretQuestion));
            OnEditSignatureCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync(NavigationConstants.EditSignature));
        }
        #endregion

        #region Methods
        /// <summary>
        /// The server's profile in the form the profile screens bind to.
        /// </summary>
        public static UserProfile ToUserProfile(Member member)
        {
            // Each Member value goes into the matching field's Data. CountryId stays an id, and
            // Region fills the city field.
            var profile = new UserProfile { Image = member.ProfilePicture };
            profile.FirstNameField.Data = member.Firstname;
            profile.LastNameField.Data = member.Surname;
            profile.EmailField.Data = member.Email;
            profile.OccupationField.Data = member.Occupation;
            profile.OrganizationField.Data = member.Organization;
            profile.PhoneField.Data = member.PhoneNumber;
            profile.CountryField.Data = member.CountryId;
            profile.StateField.Data = member.StateName;
            profile.CityField.Data = member.Region;
            return profile;
        }

        /// <summary>
        /// A failed status shows a three-second toast and keeps whatever profile is already shown.
        /// </summary>
        private async Task LoadProfile()
        {
            var response = await _apiManager.GetUserProfile();
            var body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                AcrPageDialog.Toast(AppResources.ErrorLoadingData, TimeSpan.FromSeconds(3));
                return;
            }

            // Deserialization runs on a worker thread through Task.Run; the properties are set
            // after the await.
            UserProfileGetRequest = await Task.Run(() => JsonConvert.DeserializeObject<Member>(body));
            UserProfile = ToUserProfile(UserProfileGetRequest);
            // Raised after UserProfileGetRequest and UserProfile are both set, so every computed
            // value reads the new data.
            foreach (var name in new[] { nameof(Organization), nameof(SecretQuestion), nameof(Signature), nameof(ResponseTime),
                nameof(AgreementsCounter), nameof(DiscussionCounter), nameof(ExecutedCounters) })
            {
                RaisePropertyChanged(name);
            }
        }
        #endregion

        #region Interface Implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// async void, because the interface method returns void; RunSafe wraps the load.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            await RunSafe(LoadProfile());
        }

        #endregion
    }
}
