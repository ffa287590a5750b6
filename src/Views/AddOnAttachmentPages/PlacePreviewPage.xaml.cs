/*
 * Shows a place attachment on a Google map. The constructor turns on map controls, and Prism calls
 * Initialize on navigation, which stores the "AttachmentPreview" attachment in the view model,
 * reads coordinates from its Name as JSON, then pins and centres that spot. Errors in that step go
 * to App Center instead of being thrown.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using JalreVo.Models;
using JalreVo.ViewModels.AddOnAttachmentPagesViewModel;

namespace JalreVo.Views.AddOnAttachmentPages
{
    public partial class PlacePreviewPage : ContentPage, IInitialize
    {
        public PlacePreviewPage()
        {
            InitializeComponent();
            map.UiSettings.MyLocationButtonEnabled = true;
            map.UiSettings.ZoomControlsEnabled = true;
            map.UiSettings.ZoomGesturesEnabled = true;
        }

        public void Initialize(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("AttachmentPreview"))
            {
                var viewModel = (BindingContext as AttachmentPreviewPageViewModel);
                viewModel.Agreement = parameters["AttachmentPreview"] as Models.Requests.AttachmentGetResponse;
                Title = viewModel.Agreement.Text;

                // Name carries a JSON object whose latitude and longitude values are deserialized
                // into Coordinates below.
                string coord = viewModel.Agreement.Name;

                try
                {
                    Coordinates coordinates = JsonConvert.DeserializeObject<Coordinates>(coord);
                    Pin pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = new Position(coordinates.Latitude, coordinates.Longitude),
                        Label = viewModel.Agreement.Text,
                        Address = "",
                    };
                    map.Pins.Add(pin);
                    // A half-mile radius around the pin shows roughly one mile across.
                    map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(coordinates.Latitude, coordinates.Longitude), Distance.FromMiles(0.5)));
                }
                catch (Exception ex)
                {
                    // When the text is not valid coordinates, the map stays without a pin and the
                    // page remains open.
                    Crashes.TrackError(ex);
                }
            }

        }
    }
}
