/*
 * Xamarin.Forms content view whose layout comes from its XAML.
 */
using Xamarin.Forms;

namespace JalreVo.Views.DiscussionBoard
{
	public partial class DiscussionBoardInputBarView : ContentView
	{
		public DiscussionBoardInputBarView()
		{
			// Builds the children declared in XAML before anything uses them.
			InitializeComponent();
		}
	}
}
