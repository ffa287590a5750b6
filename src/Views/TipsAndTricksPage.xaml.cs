/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class TipsAndTricksPage : ContentPage
    {
        public TipsAndTricksPage ()
        {
            // Loads the XAML markup into this page; skipping it leaves the page empty.
            InitializeComponent ();
        }
    }
}
