/*
 * Xamarin.Forms view whose layout comes entirely from its build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.ContentViews.CreateContactPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateContactView : ContentView
    {
        public CreateContactView()
        {
            // Builds the controls declared in the paired XAML.
            InitializeComponent();
        }
    }
}
