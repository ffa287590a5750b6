/*
 * Code-behind for a list cell whose view comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberTemplateCell : ViewCell
    {
        public MemberTemplateCell()
        {
            // Builds the cell's view from its XAML.
            InitializeComponent();
        }
    }
}
