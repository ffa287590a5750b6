/*
 * Hosts a two-tab activity screen. A segment control lists the notifications and invitations tabs,
 * and picking one shows its view and hides the other. Each time the page appears, both lists are
 * refreshed through the bound view model.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using JalreVo.ViewModels;

namespace JalreVo.Views
{
	public partial class ActivityPage : ContentPage
	{
		public ActivityPage()
		{
			InitializeComponent();

			// The tab labels are also the switch cases below, so renaming a constant changes both
			// the shown text and the match.
			var tabs = new List<string> { Notifications, Invitations };
			segment.Children = tabs;
		}

        public const string Notifications = "Notifications";
		public const string Invitations = "Invitations";

        void Handle_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
			var o = e.SelectedItem;
			// Any selection other than the two labels leaves visibility unchanged.
			switch (o)
			{
				case Notifications:
					userNotifications.IsVisible = true;
					userInvitations.IsVisible = false;
					break;
				case Invitations:
					userInvitations.IsVisible = true;
					userNotifications.IsVisible= false;
					break;
			}
		}

        ActivityPageViewModel context;
		public ActivityPageViewModel Context
		{
			get { return this.context; }
			set
			{
				if (object.Equals(this.context, value)) return;
				this.context = value;
				this.OnPropertyChanged(nameof(Context));
			}
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			this.Context = (this.BindingContext as ActivityPageViewModel);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (Context != null)
			{
				Context.OnRefreshInvitationsCommand.Execute();
				Context.OnRefreshNotificationsCommand.Execute();
			}
		}
	}
}
