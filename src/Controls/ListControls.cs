/*
 * Custom lists and item rows used by the pages. ExtendedListView turns ListView's ItemTapped and
 * ItemAppearing events into TappedCommand and LoadMoreCommand calls, so a view model can page its
 * data by reacting to the last row appearing. SearchView wraps a plain ListView whose items and
 * command are bound by path to the inherited binding context. StepProgressBarControl rebuilds a
 * row of numbered buttons when its step count or divider setting changes, and recolours them when
 * the selected step or either colour changes. The remaining classes hold a value or give a fixed
 * empty row.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalreVo.Controls
{
    /// <summary>
    /// ListView that runs TappedCommand with the tapped item and LoadMoreCommand when the last
    /// item comes into view (paged lists).
    /// </summary>
    public class ExtendedListView : ListView
    {
        /// <summary>
        /// Run with the tapped item as both the CanExecute and the Execute argument; left null, a
        /// tap only affects selection.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(ExtendedListView));

        /// <summary>
        /// Run with a null argument whenever the last item of ItemsSource scrolls into view.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(ExtendedListView));

        public static readonly BindableProperty IsNestedScrollingEnabledProperty =
            BindableProperty.Create(nameof(IsNestedScrollingEnabled), typeof(bool), typeof(ExtendedListView), false);

        /// <summary>
        /// Mapped onto ListView's own VerticalScrollBarVisibility: true gives Default, false gives
        /// Never. Because the callback fires only on a change, leaving the default true keeps
        /// ListView's own setting.
        /// </summary>
        public static readonly BindableProperty ShowScrollBarProperty =
            BindableProperty.Create(nameof(ShowScrollBar), typeof(bool), typeof(ExtendedListView), true,
                propertyChanged: (b, o, n) => ((ListView)b).VerticalScrollBarVisibility = (bool)n ? ScrollBarVisibility.Default : ScrollBarVisibility.Never);

        public static readonly BindableProperty IsSelectionEnabledProperty =
            BindableProperty.Create(nameof(IsSelectionEnabled), typeof(bool), typeof(ExtendedListView), true);

        public ExtendedListView()
        {
            ItemTapped += OnItemTapped;
            ItemAppearing += OnItemAppearing;
        }

        public ICommand TappedCommand
        {
            get { return (ICommand)GetValue(TappedCommandProperty); }
            set { SetValue(TappedCommandProperty, value); }
        }

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        public bool IsNestedScrollingEnabled
        {
            get { return (bool)GetValue(IsNestedScrollingEnabledProperty); }
            set { SetValue(IsNestedScrollingEnabledProperty, value); }
        }

        public bool ShowScrollBar
        {
            get { return (bool)GetValue(ShowScrollBarProperty); }
            set { SetValue(ShowScrollBarProperty, value); }
        }

        public bool IsSelectionEnabled
        {
            get { return (bool)GetValue(IsSelectionEnabledProperty); }
            set { SetValue(IsSelectionEnabledProperty, value); }
        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The null-conditional makes a missing command compare as null rather than true, so
            // nothing runs.
            if (TappedCommand?.CanExecute(e.Item) == true)
            {
                TappedCommand.Execute(e.Item);
            }

            // Without selection a tapped row does not stay highlighted.
            if (!IsSelectionEnabled)
            {
                // Clearing comes after the command has run; with IsSelectionEnabled left true the
                // tapped row stays the SelectedItem.
                SelectedItem = null;
            }
        }

        void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // An IList gives its last item by index without walking the collection, while any
            // other enumerable is walked with LastOrDefault. An empty or null source yields null.
            // For a 20-item list, last is list[19], so only the row for that item can trigger
            // loading.
            var last = ItemsSource is IList list ? (list.Count > 0 ? list[list.Count - 1] : null) : ItemsSource?.Cast<object>().LastOrDefault();
            // Equals compares by value where the item type overrides it, so a row equal to the
            // last item also matches. An empty source never triggers, and a command whose
            // CanExecute(null) returns false is skipped.
            if (last != null && Equals(e.Item, last) && LoadMoreCommand?.CanExecute(null) == true)
            {
                LoadMoreCommand.Execute(null);
            }
        }
    }

    /// <summary>
    /// The auto-complete picker's suggestion list; nested scrolling only matters to Android's
    /// renderer, so here it is a held value.
    /// </summary>
    public class CustomListView : ListView
    {
        public static readonly BindableProperty IsNestedScrollingEnabledProperty =
            BindableProperty.Create(nameof(IsNestedScrollingEnabled), typeof(bool), typeof(CustomListView), false);

        public bool IsNestedScrollingEnabled
        {
            get { return (bool)GetValue(IsNestedScrollingEnabledProperty); }
            set { SetValue(IsNestedScrollingEnabledProperty, value); }
        }
    }

    /// <summary>
    /// Scroll view of the image preview (zooming belonged to the platform renderer).
    /// </summary>
    public class CustomScrollView : ScrollView
    {
    }

    /// <summary>
    /// Place suggestions shown over the map while searching. Its XAML sets no items, so it binds
    /// by default to the page's Places (items with a Description) and runs OnPlaceSelectedCommand
    /// with the tapped item.
    /// </summary>
    public class SearchView : ContentView
    {
        /// <summary>
        /// Passes the bound collection straight to the inner list; the callback reaches _list,
        /// which the constructor assigns before any binding is set.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SearchView), null,
                propertyChanged: (b, o, n) => ((SearchView)b)._list.ItemsSource = (IEnumerable)n);

        public static readonly BindableProperty ItemSelectedCommandProperty =
            BindableProperty.Create(nameof(ItemSelectedCommand), typeof(ICommand), typeof(SearchView));

        readonly ListView _list;

        public SearchView()
        {
            _list = new ListView
            {
                BackgroundColor = Color.White,
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    // Each row shows the item's Description property, looked up by name, so items
                    // of any type work as long as they expose it.
                    cell.SetBinding(TextCell.TextProperty, "Description");
                    return cell;
                })
            };
            // A tap runs ItemSelectedCommand with the tapped item; the inner list keeps its own
            // selection.
            _list.ItemTapped += (sender, e) =>
            {
                if (ItemSelectedCommand?.CanExecute(e.Item) == true)
                {
                    ItemSelectedCommand.Execute(e.Item);
                }
            };
            Content = _list;
            // These bindings come after _list is created because resolving them can fire the
            // ItemsSource callback, which writes to _list. They resolve against whatever binding
            // context the view inherits from its page.
            this.SetBinding(ItemsSourceProperty, "Places");
            this.SetBinding(ItemSelectedCommandProperty, "OnPlaceSelectedCommand");
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ICommand ItemSelectedCommand
        {
            get { return (ICommand)GetValue(ItemSelectedCommandProperty); }
            set { SetValue(ItemSelectedCommandProperty, value); }
        }
    }

    /// <summary>
    /// A row of numbered steps, one per item of ItemsSource (a subscription's add-ons). Tapping a
    /// step selects it and raises OnStepSelected with its 1-based number.
    /// </summary>
    public class StepProgressBarControl : StackLayout
    {
        /// <summary>
        /// Only the count of items matters: it becomes Steps, and null gives 0. Three add-ons give
        /// Steps = 3; a new source with the same count leaves Steps unchanged, so no rebuild
        /// happens.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(StepProgressBarControl), null,
                propertyChanged: (b, o, n) => ((StepProgressBarControl)b).Steps = (n as IEnumerable)?.Cast<object>().Count() ?? 0);

        public static readonly BindableProperty StepsProperty =
            BindableProperty.Create(nameof(Steps), typeof(int), typeof(StepProgressBarControl), 0,
                propertyChanged: (b, o, n) => ((StepProgressBarControl)b).Build());

        /// <summary>
        /// Defaults to step 1 and binds two-way, so a step chosen by tapping is written back to the
        /// bound view model.
        /// </summary>
        public static readonly BindableProperty StepSelectedProperty =
            BindableProperty.Create(nameof(StepSelected), typeof(int), typeof(StepProgressBarControl), 1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((StepProgressBarControl)b).Colour());

        public static readonly BindableProperty StepColorProperty =
            BindableProperty.Create(nameof(StepColor), typeof(Color), typeof(StepProgressBarControl), Color.Black,
                propertyChanged: (b, o, n) => ((StepProgressBarControl)b).Colour());

        public static readonly BindableProperty UnselectedStepColorProperty =
            BindableProperty.Create(nameof(UnselectedStepColor), typeof(Color), typeof(StepProgressBarControl), Color.Gray,
                propertyChanged: (b, o, n) => ((StepProgressBarControl)b).Colour());

        /// <summary>
        /// Changing this rebuilds the row, because dividers are children created only by Build.
        /// </summary>
        public static readonly BindableProperty DividersEnabledProperty =
            BindableProperty.Create(nameof(DividersEnabled), typeof(bool), typeof(StepProgressBarControl), true,
                propertyChanged: (b, o, n) => ((StepProgressBarControl)b).Build());

        public event EventHandler<int> OnStepSelected;

        public StepProgressBarControl()
        {
            Orientation = StackOrientation.Horizontal;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int Steps
        {
            get { return (int)GetValue(StepsProperty); }
            set { SetValue(StepsProperty, value); }
        }

        public int StepSelected
        {
            get { return (int)GetValue(StepSelectedProperty); }
            set { SetValue(StepSelectedProperty, value); }
        }

        public Color StepColor
        {
            get { return (Color)GetValue(StepColorProperty); }
            set { SetValue(StepColorProperty, value); }
        }

        public Color UnselectedStepColor
        {
            get { return (Color)GetValue(UnselectedStepColorProperty); }
            set { SetValue(UnselectedStepColorProperty, value); }
        }

        public bool DividersEnabled
        {
            get { return (bool)GetValue(DividersEnabledProperty); }
            set { SetValue(DividersEnabledProperty, value); }
        }

        /// <summary>
        /// Children.Clear drops the old buttons together with their Clicked handlers. With Steps =
        /// 3 and dividers on, the row is button 1, divider, button 2, divider, button 3: five
        /// children.
        /// </summary>
        void Build()
        {
            Children.Clear();
            for (var step = 1; step <= Steps; step++)
            {
                if (step > 1 && DividersEnabled)
                {
                    Children.Add(new BoxView { HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, Color = UnselectedStepColor });
                }

                // A copy per pass: otherwise the lambda below would capture the loop's single
                // variable and see its final value, Steps + 1, on every click.
                var number = step;
                var button = new Button { Text = number.ToString(), StyleId = $"Step{number}", HorizontalOptions = LayoutOptions.CenterAndExpand };
                button.Clicked += (sender, e) =>
                {
                    // StepSelected is set before the event, so the row is already recoloured when
                    // OnStepSelected handlers run.
                    StepSelected = number;
                    OnStepSelected?.Invoke(this, number);
                };
                Children.Add(button);
            }
            // New buttons have no colours yet, so the current selection is applied straight after
            // they are built.
            Colour();
        }

        void Colour()
        {
            foreach (var button in Children.OfType<Button>())
            {
                // The selected button is found by its text; a StepSelected of 0 or above Steps
                // matches none, leaving every button unselected. Dividers are not buttons, so they
                // keep the colour they were built with.
                var selected = button.Text == StepSelected.ToString();
                button.BackgroundColor = selected ? StepColor : UnselectedStepColor;
                // The selected step swaps the two colours: StepColor fill with UnselectedStepColor
                // text, and the reverse for the rest.
                button.TextColor = selected ? UnselectedStepColor : StepColor;
            }
        }
    }

    /// <summary>
    /// Root of the membership list cells; they read their command from the parent's context.
    /// </summary>
    public class SubscriptionViewCell : ViewCell
    {
    }

    /// <summary>
    /// Row for an add-on input of a kind the form does not support: it takes no room.
    /// </summary>
    public class DefaultTemplateCell : ViewCell
    {
        public DefaultTemplateCell()
        {
            // A zero height and IsVisible false together keep the row from showing or taking space
            // in the list.
            View = new ContentView { HeightRequest = 0, IsVisible = false };
        }
    }
}
