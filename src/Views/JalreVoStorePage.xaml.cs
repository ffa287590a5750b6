/*
 * Code-behind for a Xamarin.Forms page with no logic beyond building its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class JalreVoStorePage : ContentPage
    {
        public JalreVoStorePage ()
        {
            // Creates the XAML-declared elements, which are compiled at build time rather than
            // parsed at runtime.
            InitializeComponent ();
        }
    }
}
