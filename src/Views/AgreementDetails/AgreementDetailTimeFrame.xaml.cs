/*
 * A list cell whose displayed content is defined by its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailTimeFrame : ViewCell
    {
        public AgreementDetailTimeFrame()
        {
            // Builds the cell's view from the XAML; named elements exist only after this runs.
            InitializeComponent();
        }
    }
}
