/*
 * Declares the notifications counterpart of the invitations view, nested in a partial ActivityPage
 * class. It exposes bindable properties for the item list, the selected item and a pull-to-refresh
 * command, each wrapped by a CLR property over GetValue and SetValue.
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
		/// Provides Friend requests View.
		/// </summary>
		[XamlCompilation(XamlCompilationOptions.Skip)]
		public class UserNotificationsView : MvvmContentView<ActivityPageViewModel, ActivityPage>
		{
			/// <summary>
			/// Initializes an instance of <see cref="UserNotificationsView"/> class.
			/// </summary>
			public UserNotificationsView()
			{
				OnBindingContextChangedOverride += () =>
				{
				};
			}


            public ListItemViewModel SelectedItem
            {
                get { return (ListItemViewModel)GetValue(SelectedItemProperty); }
                set { SetValue(SelectedItemProperty, value); }
            }

            /// <summary>
            /// TwoWay is the default binding mode, so a selection made in the list flows back to a
            /// bound view-model property without setting Mode in XAML.
            /// </summary>
            public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(ListItemViewModel), typeof(UserNotificationsView), null, BindingMode.TwoWay);

            /// <summary>
            /// Also two-way by default; typed object so any collection can be bound, starting as
            /// null.
            /// </summary>
            public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(UserNotificationsView), null, BindingMode.TwoWay);

            public object ItemsSource
            {
                get { return (object)GetValue(ItemsSourceProperty); }
                set { SetValue(ItemsSourceProperty, value); }
            }
            /// <summary>
            /// Registered with no default value or mode, so the command is null until bound and
            /// bindings to it are one-way.
            /// </summary>
            public static readonly BindableProperty PullToRefreshCommandProperty = BindableProperty.Create(nameof(PullToRefreshCommand), typeof(ICommand), typeof(UserNotificationsView));

            public ICommand PullToRefreshCommand
            {
                get { return (ICommand)GetValue(PullToRefreshCommandProperty); }
                set { SetValue(PullToRefreshCommandProperty, value); }
            }
        }
    }
}
