/*
 * Code-behind for a Xamarin.Forms list cell whose layout is defined in its paired XAML.
 */
using Xamarin.Forms;

namespace JalreVo.Views.AddOns
{
    public partial class EditorPenaltyTemplateCell : ViewCell
    {
        public EditorPenaltyTemplateCell()
        {
            // Builds the cell's views from the XAML markup.
            InitializeComponent();
        }
    }
}
