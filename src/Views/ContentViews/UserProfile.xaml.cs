/*
 * Content view whose layout comes from its XAML markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfile : ContentView
    {
        public UserProfile()
        {
            // Builds the children declared in XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
