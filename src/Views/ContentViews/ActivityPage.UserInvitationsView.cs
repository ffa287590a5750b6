/*
 * Declares a content view, nested in a partial ActivityPage class, that exposes bindable
 * properties for an invitations list. They cover the items, the selected item, and commands for
 * pull-to-refresh, accepting, rejecting and closing an accepted invitation. Each property is a CLR
 * wrapper around its static BindableProperty, so values set from XAML or bindings go through
 * GetValue and SetValue. The view is typed against ActivityPageViewModel through its generic base.
 */
using System.Windows.Input;
using Prism.Unity;
using Syncfusion.SfListView.XForms;
using Syncfusion.SfListView.XForms.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.ViewModels;
using JalreVo.ViewModels.ItemViewModels;

namespace JalreVo.Views.ContentViews
{
	[XamlCompilation(XamlCompilationOptions.Skip)]
	public partial class ActivityPage
	{
		/// <summary>
		/// Provides Friend Invitations View.
		/// </summary>
		[XamlCompilation(XamlCompilationOptions.Skip)]
		public class UserInvitationsView : MvvmContentView<ActivityPageViewModel, ActivityPage>
		{
			/// <summary>
			/// Initializes an instance of <see cref="UserInvitationsView"/> class.
			/// </summary>
			public UserInvitationsView()
			{
				OnBindingContextChangedOverride += () =>
				{
				};
			}


            /// <summary>
            /// Null until something is selected, since the property's default value is null.
            /// </summary>
            public ListItemViewModel SelectedItem
            {
                get { return (ListItemViewModel)GetValue(SelectedItemProperty); }
                set { SetValue(SelectedItemProperty, value); }
            }

            /// <summary>
            /// Static and readonly because the BindableProperty is metadata shared by every
            /// instance; each view's own value lives in the store reached by GetValue.
            /// </summary>
            public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(ListItemViewModel), typeof(UserInvitationsView), null, 0, BindingMode.TwoWay);

            /// <summary>
            /// Typed as object so any collection a list control accepts can be bound; the default
            /// is null.
            /// </summary>
            public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(UserInvitationsView), null, 0, BindingMode.TwoWay);
            public object ItemsSource
            {
                get { return (object)GetValue(ItemsSourceProperty); }
                set { SetValue(ItemsSourceProperty, value); }
            }
            /// <summary>
            /// The command properties are registered with no default, so each stays null until
            /// bound, and anything invoking them has to allow for that.
            /// </summary>
            public static readonly BindableProperty PullToRefreshCommandProperty = BindableProperty.Create(nameof(PullToRefreshCommand), typeof(ICommand), typeof(UserInvitationsView));

            public ICommand PullToRefreshCommand
            {
                get { return (ICommand)GetValue(PullToRefreshCommandProperty); }
                set { SetValue(PullToRefreshCommandProperty, value); }
            }

            public static readonly BindableProperty CloseAcceptedInvitationCommandProperty = BindableProperty.Create(nameof(CloseAcceptedInvitationCommand), typeof(ICommand), typeof(UserInvitationsView));

            public ICommand CloseAcceptedInvitationCommand
            {
                get { return (ICommand)GetValue(CloseAcceptedInvitationCommandProperty); }
                set { SetValue(CloseAcceptedInvitationCommandProperty, value); }
            }
            /// <summary>
            /// Like the other commands, this one is given no binding mode, so bindings to it take
            /// the Create default of one-way unless the binding sets otherwise.
            /// </summary>
            public static readonly BindableProperty AcceptInvitationCommandProperty = BindableProperty.Create(nameof(AcceptInvitationCommand), typeof(ICommand), typeof(UserInvitationsView));

            public ICommand AcceptInvitationCommand
            {
                get { return (ICommand)GetValue(AcceptInvitationCommandProperty); }
                set { SetValue(AcceptInvitationCommandProperty, value); }
            }
            public static readonly BindableProperty RejectInvitationCommandProperty = BindableProperty.Create(nameof(RejectInvitationCommand), typeof(ICommand), typeof(UserInvitationsView));

            public ICommand RejectInvitationCommand
            {
                get { return (ICommand)GetValue(RejectInvitationCommandProperty); }
                set { SetValue(RejectInvitationCommandProperty, value); }
            }
        }
    }
}
