using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserProfilePage : ContentPage
	{
		/// <summary>
		/// Toolbar text, edit command and view swap bind to BindingContext, which this page never
		/// sets.
		/// </summary>
		public UserProfilePage()
		{
			InitializeComponent();
		}
	}
}
