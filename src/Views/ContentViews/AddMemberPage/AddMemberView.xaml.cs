/*
 * Code-behind for a Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.ContentViews.AddMemberPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddMemberView : ContentView
    {
        public AddMemberView()
        {
            // Builds the children declared in the XAML.
            InitializeComponent();
        }
    }
}
