/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOnAttachmentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPdfPage : ContentPage
    {
        public AddPdfPage()
        {
            // Builds the XAML-declared controls before anything uses them.
            InitializeComponent();
        }
    }
}
