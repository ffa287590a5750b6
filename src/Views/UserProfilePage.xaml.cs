using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserProfilePage : ContentPage
	{
		/// <summary>
		/// Toolbar text, edit command and view swap bind to the view model Prism sets as
		/// BindingContext.
		/// </summary>
		public UserProfilePage()
		{
			InitializeComponent();
		}
	}
}
