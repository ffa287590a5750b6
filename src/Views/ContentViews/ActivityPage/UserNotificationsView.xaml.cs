/*
 * Xamarin.Forms view with its layout defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.ContentViews.ActivityPage
{
	public partial class UserNotificationsView : ContentView
	{
		public UserNotificationsView()
		{
			// Builds the XAML-declared child elements.
			InitializeComponent();
		}
	}
}
