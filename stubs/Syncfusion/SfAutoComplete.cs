// Stand-in for Syncfusion.SfAutoComplete.XForms: written from the app's calls (EditProfilePage,
// RegisterPage through CustomSfAutoComplete); not the real package. It is an Entry: typing a text
// selects the DataSource item with that text (or keeps the typed text as the value), and a value set
// from the view model shows as the text.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfAutoComplete.XForms
{
    /// <summary>
    /// Imitates Syncfusion's SfAutoComplete as a plain Entry. Syncfusion's control lists matching
    /// suggestions in a drop-down as the user types, but this stub shows no drop-down. BorderColor,
    /// ClearButtonColor, DropDownItemHeight and SuggestionBoxPlacement are only stored. An item is
    /// selected only when the typed text equals its ToString, ignoring case. Otherwise SelectedItem
    /// becomes null and SelectedValue takes the typed text.
    /// </summary>
    public class SfAutoComplete : Entry
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfAutoComplete));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfAutoComplete), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).ShowValue(n));

        public static readonly BindableProperty SelectedValueProperty =
            BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(SfAutoComplete), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).ShowValue(n));

        public static readonly BindableProperty WatermarkProperty =
            BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfAutoComplete),
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).Placeholder = (string)n);

        public static readonly BindableProperty WatermarkColorProperty =
            BindableProperty.Create(nameof(WatermarkColor), typeof(Color), typeof(SfAutoComplete), Color.Default,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).PlaceholderColor = (Color)n);

        public static readonly BindableProperty ClearButtonColorProperty =
            BindableProperty.Create(nameof(ClearButtonColor), typeof(Color), typeof(SfAutoComplete), Color.Default);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfAutoComplete), Color.Default);

        public static readonly BindableProperty DropDownItemHeightProperty =
            BindableProperty.Create(nameof(DropDownItemHeight), typeof(double), typeof(SfAutoComplete), 40d);

        public static readonly BindableProperty SuggestionBoxPlacementProperty =
            BindableProperty.Create(nameof(SuggestionBoxPlacement), typeof(SuggestionBoxPlacement), typeof(SfAutoComplete),
                SuggestionBoxPlacement.Bottom);

        bool showingValue;

        public SfAutoComplete()
        {
            TextChanged += OnTextChanged;
        }

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public Color WatermarkColor
        {
            get { return (Color)GetValue(WatermarkColorProperty); }
            set { SetValue(WatermarkColorProperty, value); }
        }

        public Color ClearButtonColor
        {
            get { return (Color)GetValue(ClearButtonColorProperty); }
            set { SetValue(ClearButtonColorProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public double DropDownItemHeight
        {
            get { return (double)GetValue(DropDownItemHeightProperty); }
            set { SetValue(DropDownItemHeightProperty, value); }
        }

        public SuggestionBoxPlacement SuggestionBoxPlacement
        {
            get { return (SuggestionBoxPlacement)GetValue(SuggestionBoxPlacementProperty); }
            set { SetValue(SuggestionBoxPlacementProperty, value); }
        }

        void ShowValue(object value)
        {
            if (showingValue)
            {
                return;
            }

            showingValue = true;
            Text = value?.ToString();
            showingValue = false;
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (showingValue)
            {
                return;
            }

            // The item set last wins in the app's bindings (both go to one property), so the value comes last.
            var match = DataSource?.Cast<object>().FirstOrDefault(item =>
                string.Equals(item?.ToString(), Text, StringComparison.OrdinalIgnoreCase));
            showingValue = true;
            SelectedItem = match;
            SelectedValue = match ?? Text;
            showingValue = false;
        }
    }

    public enum SuggestionBoxPlacement
    {
        Top,
        Bottom,
        Auto,
    }
}
