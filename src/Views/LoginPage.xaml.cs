/*
 * Loads the login page's markup and hides the navigation bar.
 */
using JalreVo.Helpers;
using Xamarin.Forms;

namespace JalreVo.Views
{
	public partial class LoginPage : ContentPage
	{
		public LoginPage ()
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, false);
		}
	}
}
