/*
 * A Xamarin.Forms list cell whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberSpitballTemplateCell : ViewCell
    {
        public MemberSpitballTemplateCell()
        {
            // Builds the XAML-declared layout; without this call the cell stays empty.
            InitializeComponent();
        }
    }
}
