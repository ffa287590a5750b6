/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryDetailsPage : ContentPage
    {
        public HistoryDetailsPage()
        {
            // Builds the XAML-defined controls, so named elements stay null before this call.
            InitializeComponent();
        }
    }
}
