/*
 * Xamarin.Forms content view whose layout is defined in its paired XAML.
 */
using Xamarin.Forms;

namespace JalreVo.Views.ContentViews.MemberProfilePage
{
	public partial class MemberProfileView : ContentView
	{
		public MemberProfileView ()
		{
			// Loads the XAML-declared elements; skipping this leaves the view empty.
			InitializeComponent ();
		}
	}
}
