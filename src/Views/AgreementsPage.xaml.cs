using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalreVo.ViewModels;

namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementsPage : ContentPage
    {
        public AgreementsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The view model neither loads in its constructor nor on navigation, so showing the
            // tab is what loads the first page (and reloads it each time, like PeoplePage).
            (BindingContext as AgreementsPageViewModel)?.OnRefreshCommand.Execute();
        }
    }
}
