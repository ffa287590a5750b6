/*
 * Loads the XAML layout; tapping an icon makes the list cell that holds this view recompute its
 * size.
 */
using System;
using Xamarin.Forms;
namespace JalreVo.Views.ContentViews.ActivityPage
{
	public partial class UserInvitationsView : ContentView
	{
		public UserInvitationsView()
		{
			InitializeComponent ();
		}
		/// <summary>
		/// The sender must be a StackLayout whose grandparent is a ViewCell.
		/// </summary>
		void OnIconTapped(object sender, EventArgs args)
		{
			((sender as StackLayout).Parent.Parent as ViewCell).ForceUpdateSize();
		}
	}
}
