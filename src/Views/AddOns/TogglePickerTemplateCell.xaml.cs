/*
 * Code-behind for a XAML-defined cell template; construction only loads its markup.
 */
namespace JalreVo.Views.AddOns
{
    public partial class TogglePickerTemplateCell
    {
        public TogglePickerTemplateCell()
        {
            // Builds the XAML-declared elements, so named controls exist only after this call.
            InitializeComponent();
        }
    }
}
