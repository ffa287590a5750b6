/*
 * Code-behind for a Xamarin.Forms content view whose layout is declared in XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.ContentViews.ResponsabilitiesPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResponsabilitiesView : ContentView
    {
        public ResponsabilitiesView()
        {
            // Builds the controls declared in the XAML; they don't exist until this runs.
            InitializeComponent();
        }
    }
}
