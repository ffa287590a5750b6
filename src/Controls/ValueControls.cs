using System.Collections;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using JalreVo.Models;
using JalreVo.Services;

namespace JalreVo.Controls
{
    /// <summary>
    /// The members' participation pie chart: each entry of ItemsSource (ChartData) becomes a slice,
    /// and a new ItemsSource redraws it.
    /// </summary>
    public class CustomMicroChart : Microcharts.Forms.ChartView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CustomMicroChart),
                propertyChanged: (b, o, n) => ((CustomMicroChart)b).Chart = new Microcharts.DonutChart
                {
                    Entries = (n as IEnumerable)?.OfType<IGraphEntry>().Select(e => new Microcharts.ChartEntry(e.Value) { Label = e.Label, ValueLabel = e.ValueLabel }).ToList()
                });

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
    }

    /// <summary>
    /// Syncfusion's auto-complete with the text centred (CenterText was read by the renderer).
    /// </summary>
    public class CustomSfAutoComplete : Syncfusion.SfAutoComplete.XForms.SfAutoComplete
    {
        public static readonly BindableProperty CenterTextProperty =
            BindableProperty.Create(nameof(CenterText), typeof(bool), typeof(CustomSfAutoComplete), false);

        public bool CenterText
        {
            get { return (bool)GetValue(CenterTextProperty); }
            set { SetValue(CenterTextProperty, value); }
        }
    }

    /// <summary>
    /// Map that shows the chosen place: setting ActualPin replaces the pins with it and centres the
    /// map on it.
    /// </summary>
    public class ExtendedMap : Map
    {
        public static readonly BindableProperty ActualPinProperty =
            BindableProperty.Create(nameof(ActualPin), typeof(MapPin), typeof(ExtendedMap), null,
                propertyChanged: (b, o, n) => ((ExtendedMap)b).ShowPin((MapPin)n));

        public MapPin ActualPin
        {
            get { return (MapPin)GetValue(ActualPinProperty); }
            set { SetValue(ActualPinProperty, value); }
        }

        void ShowPin(MapPin place)
        {
            Pins.Clear();
            if (place == null)
            {
                return;
            }

            var pin = new Pin
            {
                Type = PinType.Place,
                Position = place.Position,
                Label = place.Description ?? string.Empty,
                Address = place.Address ?? string.Empty
            };
            Pins.Add(pin);
            MoveToRegion(MapSpan.FromCenterAndRadius(pin.Position, Distance.FromMiles(0.5)));
        }
    }
}

namespace JalreVo.Controls.Animations
{
    /// <summary>
    /// Image that pulses while Blink is true (the microphone while recording). A timer toggles the
    /// opacity so it needs no animation ticker.
    /// </summary>
    public class BlinkImageView : Image
    {
        public static readonly BindableProperty BlinkProperty =
            BindableProperty.Create(nameof(Blink), typeof(bool), typeof(BlinkImageView), false,
                propertyChanged: (b, o, n) => ((BlinkImageView)b).OnBlinkChanged((bool)n));

        public bool Blink
        {
            get { return (bool)GetValue(BlinkProperty); }
            set { SetValue(BlinkProperty, value); }
        }

        bool _timerRunning;

        void OnBlinkChanged(bool blink)
        {
            if (!blink)
            {
                Opacity = 1;
                return;
            }

            if (_timerRunning)
            {
                return;
            }

            _timerRunning = true;
            Device.StartTimer(System.TimeSpan.FromMilliseconds(500), () =>
            {
                if (!Blink)
                {
                    Opacity = 1;
                    _timerRunning = false;
                    return false;
                }
                Opacity = Opacity < 1 ? 1 : 0.3;
                return true;
            });
        }
    }
}
