// Stand-in for Syncfusion.SfComboBox.XForms (SfComboBox, DropDownButtonSettings, TokensWrapMode):
// written from the app's calls; not the real package. The combo box is a Xamarin.Forms Picker: its
// DataSource becomes the picker's items, Watermark its title, so choosing works like any picker
// (the text screen's `pick`) and SelectedItem is the picker's own two-way property.
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public class SfComboBox : Picker
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox),
                propertyChanged: (b, o, n) => ((SfComboBox)b).ItemsSource = n as IList ?? (n as IEnumerable)?.Cast<object>().ToList());

        public static readonly BindableProperty WatermarkProperty =
            BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfComboBox),
                propertyChanged: (b, o, n) => ((SfComboBox)b).Title = (string)n);

        public static readonly BindableProperty WatermarkColorProperty =
            BindableProperty.Create(nameof(WatermarkColor), typeof(Color), typeof(SfComboBox), Color.Default,
                propertyChanged: (b, o, n) => ((SfComboBox)b).TitleColor = (Color)n);

        /// <summary>
        /// ItemPadding, TokensWrapMode and DropDownButtonSettings are only stored in this stub and
        /// never change how anything is drawn, whereas Syncfusion's control uses them to lay out
        /// items, tokens and the drop-down button.
        /// </summary>
        public static readonly BindableProperty ItemPaddingProperty =
            BindableProperty.Create(nameof(ItemPadding), typeof(Thickness), typeof(SfComboBox), default(Thickness));

        public static readonly BindableProperty TokensWrapModeProperty =
            BindableProperty.Create(nameof(TokensWrapMode), typeof(TokensWrapMode), typeof(SfComboBox), TokensWrapMode.None);

        public static readonly BindableProperty DropDownButtonSettingsProperty =
            BindableProperty.Create(nameof(DropDownButtonSettings), typeof(DropDownButtonSettings), typeof(SfComboBox));

        /// <summary>
        /// Stored but never read here, so the picker lists items by their text, whereas
        /// Syncfusion's SfComboBox draws each drop-down item from this template.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfComboBox));

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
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

        public Thickness ItemPadding
        {
            get { return (Thickness)GetValue(ItemPaddingProperty); }
            set { SetValue(ItemPaddingProperty, value); }
        }

        public TokensWrapMode TokensWrapMode
        {
            get { return (TokensWrapMode)GetValue(TokensWrapModeProperty); }
            set { SetValue(TokensWrapModeProperty, value); }
        }

        public DropDownButtonSettings DropDownButtonSettings
        {
            get { return (DropDownButtonSettings)GetValue(DropDownButtonSettingsProperty); }
            set { SetValue(DropDownButtonSettingsProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }
    }

    public class DropDownButtonSettings
    {
        public string Image { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }
    }

    public enum TokensWrapMode
    {
        None,
        Wrap,
    }
}
