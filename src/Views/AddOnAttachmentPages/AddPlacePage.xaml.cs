using Plugin.Geolocator.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOnAttachmentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPlacePage : ContentPage
    {
        private IGeolocator _geolocator;

        public AddPlacePage(IGeolocator geolocator)
        {
            _geolocator = geolocator;
            InitializeComponent();
            // The map control is only created by InitializeComponent, so its UiSettings must be
            // set after that call.
            map.UiSettings.MyLocationButtonEnabled = true;
            map.UiSettings.ZoomControlsEnabled = true;
            map.UiSettings.ZoomGesturesEnabled = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning to the page re-centres the map; the async
            // void means an exception from this call must be caught here.
            try
            {
                Position position = await _geolocator.GetPositionAsync(timeout: TimeSpan.FromSeconds(10));
                map.MoveToRegion(Xamarin.Forms.GoogleMaps.MapSpan.FromCenterAndRadius(
                    new Xamarin.Forms.GoogleMaps.Position(position.Latitude, position.Longitude), Xamarin.Forms.GoogleMaps.Distance.FromMiles(1)), true);
            }
            catch (Exception)
            {
                // No position is available; the map keeps its current region.
            }
        }
    }
}
