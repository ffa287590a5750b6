/*
 * Xamarin.Forms cell whose layout is defined in its companion XAML.
 */
using Xamarin.Forms;

namespace JalreVo.Views.AddOns
{
    public partial class LocationTemplateCell : ViewCell
    {
        public LocationTemplateCell()
        {
            // Builds the cell's views from the XAML; without it the cell is empty.
            InitializeComponent();
        }
    }
}
