/*
 * Each change to SearchPlaceText runs SearchCommand. That command queries GetPlaces and swaps in a
 * new Places list, showing it only when it has entries. A tapped prediction is looked up by
 * PlaceId through GetPlaceDetails and becomes ActualPin, which hides the list and shows the place.
 * Save returns whatever pin was chosen last.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms.GoogleMaps;
using JalreVo.Models;
using JalreVo.Helpers;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// Picks a place for an add-on: typing searches the places service, a suggestion tapped puts
    /// its pin on the map, and save hands the pin back under "Location".
    /// </summary>
    public class SelectPlacePageViewModel : BaseViewModel
    {
        #region Members
        private readonly IGoogleMapsApiService _googleMapsApiService;
        #endregion

        #region Properties
        private string _searchPlaceText;
        public string SearchPlaceText
        {
            get => _searchPlaceText;
            set
            {
                // SetProperty returns false when the text is unchanged, so setting the same text
                // again starts no new search.
                if (SetProperty(ref _searchPlaceText, value))
                {
                    SearchCommand.Execute();
                }
            }
        }

        private ObservableCollection<GooglePlaceAutoCompletePrediction> _places = new ObservableCollection<GooglePlaceAutoCompletePrediction>();
        public ObservableCollection<GooglePlaceAutoCompletePrediction> Places
        {
            get => _places;
            set => SetProperty(ref _places, value);
        }

        private bool _showSearchView;
        public bool ShowSearchView
        {
            get => _showSearchView;
            set => SetProperty(ref _showSearchView, value);
        }

        private bool _showActualPlace;
        public bool ShowActualPlace
        {
            get => _showActualPlace;
            set => SetProperty(ref _showActualPlace, value);
        }

        private MapPin _actualPin;
        public MapPin ActualPin
        {
            get => _actualPin;
            set => SetProperty(ref _actualPin, value);
        }
        #endregion

        #region Commands
        public DelegateCommand SearchCommand { get; }
        public DelegateCommand<GooglePlaceAutoCompletePrediction> OnPlaceSelectedCommand { get; }
        public DelegateCommand OnSaveCommand { get; }
        #endregion

        #region Constructors
        public SelectPlacePageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService, IGoogleMapsApiService googleMapsApiService)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            _googleMapsApiService = googleMapsApiService;
            // Search passes false to RunSafe, unlike place selection, which uses RunSafe's
            // default.
            SearchCommand = new DelegateCommand(async () => await RunSafe(Search(), false));
            OnPlaceSelectedCommand = new DelegateCommand<GooglePlaceAutoCompletePrediction>(async place => await RunSafe(SelectPlace(place)));
            OnSaveCommand = new DelegateCommand(async () =>
            {
                // Nothing to hand back until a place is chosen.
                if (ActualPin != null)
                {
                    await NavigationService.GoBackAsync(new NavigationParameters { { NavigationDataConstants.Location, ActualPin } });
                }
            });
        }
        #endregion

        #region Methods
        private async Task Search()
        {
            // The text is captured before the await, so the result can be compared with the box
            // once the call returns.
            var text = SearchPlaceText;
            if (string.IsNullOrWhiteSpace(text))
            {
                // Blank or whitespace-only text clears the list without calling the service.
                Places = new ObservableCollection<GooglePlaceAutoCompletePrediction>();
            }
            else
            {
                var result = await _googleMapsApiService.GetPlaces(text);
                // An older search that ends late does not replace the newer one.
                if (text != SearchPlaceText)
                {
                    return;
                }
                // A new collection is assigned rather than filled, so the Places setter raises the
                // change.
                Places = new ObservableCollection<GooglePlaceAutoCompletePrediction>(result.AutoCompletePlaces);
            }
            // Reached from both branches, so empty text or zero results hide the list. A stale
            // search returns earlier and leaves it alone.
            ShowSearchView = Places.Count > 0;
        }

        private async Task SelectPlace(GooglePlaceAutoCompletePrediction prediction)
        {
            // A null parameter, such as the command firing with none, does nothing.
            if (prediction == null)
            {
                return;
            }

            var place = await _googleMapsApiService.GetPlaceDetails(prediction.PlaceId);
            // The new pin replaces any earlier one, so save hands back only the last place chosen.
            ActualPin = new MapPin
            {
                Description = place.Name,
                Address = place.Address,
                Position = new Position(place.Latitude, place.Longitude)
            };
            ShowSearchView = false;
            ShowActualPlace = true;
        }
        #endregion
    }
}
