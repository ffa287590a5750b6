/*
 * Code-behind for a Xamarin.Forms list cell whose layout is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddIdeaTemplateCell : ViewCell
    {
        public AddIdeaTemplateCell()
        {
            // Builds the views declared in the XAML.
            InitializeComponent();
        }
    }
}
