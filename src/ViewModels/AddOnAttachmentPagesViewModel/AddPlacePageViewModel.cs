/*
 * Saves a place attachment for the agreement. OnSelectPlaceCommand opens the place picker, and the
 * pin it sends back lands in Place through OnNavigatedTo. OnSave prompts for a title and executes
 * OnSaveAsyncCommand, which runs SaveAsync inside RunSafe. SaveAsync takes the pin's coordinates,
 * or the device's current position from the geolocator when Place is null, and uploads them with
 * Agreement.Id and Title.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Plugin.Geolocator.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels.AddOnAttachmentPagesViewModel
{
    /// <summary>
    /// View model for sharing a place with the agreement: the place found on SelectPlacePage, or
    /// where the device is while none is chosen, saved under a name as a place attachment.
    /// </summary>
    public class AddPlacePageViewModel : BaseViewModel, INavigatedAware
    {
        #region Members
        /// <summary>
        /// Injected geolocator, read only when no pin has been chosen.
        /// </summary>
        private readonly IGeolocator _geolocator;
        #endregion

        #region Properties
        AgreementGetResponse agreement;
        public AgreementGetResponse Agreement
        {
            get => agreement;
            set => SetProperty(ref agreement, value);
        }

        MapPin place;
        public MapPin Place
        {
            get => place;
            set => SetProperty(ref place, value);
        }

        string title;
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public DelegateCommand OnSelectPlaceCommand { get; }
        public DelegateCommand OnSaveCommand { get; }
        public DelegateCommand OnSaveAsyncCommand { get; }
        #endregion

        #region Constructors
        public AddPlacePageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService, IGeolocator geolocator)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Add Agreement Place Attachment Page");
            _geolocator = geolocator;
            // The picker is pushed on top of this page, so going back from it calls OnNavigatedTo
            // again, where a Location pin is picked up.
            OnSelectPlaceCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync(NavigationConstants.SelectPlacePage));
            OnSaveCommand = new DelegateCommand(OnSave);
            OnSaveAsyncCommand = new DelegateCommand(async () => await RunSafe(SaveAsync(), true, null));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Asks for the name the briefcase shows; a cancelled or blank name saves nothing.
        /// </summary>
        private async void OnSave()
        {
            var result = await AcrPageDialog.PromptAsync("", title: AppResources.InsertName, AppResources.Ok, AppResources.Cancel, "");
            if (result.Ok && !string.IsNullOrEmpty(result.Text))
            {
                Title = result.Text;
                OnSaveAsyncCommand.Execute();
            }
        }

        private async Task SaveAsync()
        {
            // Both branches below fill latitude and longitude, so the upload never sends the
            // default coordinates.
            var coordinates = new Coordinates();
            if (Place != null)
            {
                coordinates.Latitude = Place.Position.Latitude;
                coordinates.Longitude = Place.Position.Longitude;
            }
            else
            {
                // Waits up to 10 seconds for the current position, asked for only when no pin was
                // chosen.
                var position = await _geolocator.GetPositionAsync(timeout: TimeSpan.FromSeconds(10));
                coordinates.Latitude = position.Latitude;
                coordinates.Longitude = position.Longitude;
            }
            // The data argument is null for a place; the coordinates carry the content.
            var response = await _apiManager.UploadAgrementAttachment(Agreement.Id, Title, AgreementAttachmentType.Place, null, coordinates);
            // A null response keeps the page open; otherwise it goes back and then shows the
            // toast.
            if (response != null)
            {
                await NavigationService.GoBackAsync();
                AcrPageDialog.Toast($"{AgreementAttachmentType.Place} {AppResources.Uploaded}", TimeSpan.FromSeconds(3));
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// The agreement comes from the add-ons page, the place back from SelectPlacePage.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Agreement"))
            {
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }
            // A missing or null Location keeps the previously chosen pin rather than clearing it.
            if (parameters.TryGetValue<MapPin>("Location", out var pin) && pin != null)
            {
                Place = pin;
            }
        }
        #endregion
    }
}
