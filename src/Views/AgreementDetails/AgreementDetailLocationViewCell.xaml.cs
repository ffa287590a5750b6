/*
 * Xamarin.Forms cell whose whole layout comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailLocationViewCell : ViewCell
    {
        public AgreementDetailLocationViewCell()
        {
            // Loads that markup; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
