/*
 * Keeps a typed copy of the page's binding context as its view model and asks that view model to
 * refresh each time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalreVo.ViewModels;

namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeoplePage : ContentPage
    {
        PeoplePageViewModel context;

        PeoplePageViewModel Context
        {
            set
            {
                // Re-setting the same view model skips the assignment and raises no change
                // notification.
                if (Equals(context, value))
                    return;

                context = value;
                OnPropertyChanged(nameof(Context));
            }

            get { return context; }
        }

        public PeoplePage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A binding context of any other type gives null, which makes the refresh in
            // OnAppearing do nothing.
            Context = BindingContext as PeoplePageViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Context?.OnRefreshCommand.Execute();
        }
    }
}
