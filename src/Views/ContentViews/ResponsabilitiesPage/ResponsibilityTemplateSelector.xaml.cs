/*
 * Code-behind for a list cell whose layout InitializeComponent loads from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.ContentViews.ResponsabilitiesPage
{
    public partial class ResponsibilityViewCell : ViewCell
    {
        public ResponsibilityViewCell()
        {
            InitializeComponent();
        }
    }
}
