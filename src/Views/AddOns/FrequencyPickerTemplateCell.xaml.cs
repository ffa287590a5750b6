/*
 * Defines a list cell whose layout comes from its paired XAML markup.
 */
namespace JalreVo.Views.AddOns {
    public partial class FrequencyPickerTemplateCell : Xamarin.Forms.ViewCell {
        public FrequencyPickerTemplateCell() {
            // Builds the views declared in the XAML so the cell has content.
            InitializeComponent();
        }
    }
}
