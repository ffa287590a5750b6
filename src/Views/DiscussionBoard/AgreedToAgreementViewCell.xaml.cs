/*
 * A list cell whose layout comes entirely from its paired XAML, compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.DiscussionBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreedToAgreementViewCell : ViewCell
    {
        public AgreedToAgreementViewCell()
        {
            // Builds the controls declared in the XAML; without this call the cell shows nothing.
            InitializeComponent();
        }
    }
}
