using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.ViewModels;

namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddOnPage : ContentPage
    {
        public AddOnPage()
        {
            InitializeComponent();
            // The bar counts steps from 1 and the form's pages from 0.
            StepBar.OnStepSelected += (sender, step) => (BindingContext as AddOnPageViewModel)?.SetAddonPage(step - 1);
        }
    }
}
