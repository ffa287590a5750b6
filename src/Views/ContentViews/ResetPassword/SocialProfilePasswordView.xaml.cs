/*
 * Code-behind for a Xamarin.Forms view whose content comes entirely from its XAML, compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.ContentViews.ResetPassword
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialProfilePasswordView : ContentView
    {
        public SocialProfilePasswordView()
        {
            // Builds the layout declared in XAML; without this call the view has no content.
            InitializeComponent();
        }
    }
}
