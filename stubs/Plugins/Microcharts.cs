// Stand-in for Microcharts and Microcharts.Forms: the chart the app's CustomMicroChart builds from
// its entries. Nothing is drawn: ChartView shows the entries as one line of text ("Ann 60 · Bob 40"),
// which the text screen prints as it prints a label.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Microcharts
{
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; } = Enumerable.Empty<ChartEntry>();
    }

    public class DonutChart : Chart
    {
    }
}

namespace Microcharts.Forms
{
    public class ChartView : ContentView
    {
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView), null,
                propertyChanged: (b, o, n) => ((ChartView)b).Draw((Chart)n));

        public Chart Chart
        {
            get { return (Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }

        private void Draw(Chart chart)
        {
            Content = new Label { Text = string.Join(" · ", chart?.Entries.Select(e => $"{e.Label} {e.ValueLabel ?? e.Value.ToString()}") ?? Enumerable.Empty<string>()) };
        }
    }
}
