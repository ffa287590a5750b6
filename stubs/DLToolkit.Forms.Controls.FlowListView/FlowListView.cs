// Stand-in for DLToolkit.Forms.Controls.FlowListView: written from the app's calls; not the real package.
// It is a plain ListView: FlowItemsSource is cut into rows of FlowColumnCount items, the rows become the
// ListView's ItemsSource, and each row cell lays out one FlowColumnTemplate view per item, so anything
// walking ListView items (the text screen) sees them. Tapping a column view taps that item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView),
                propertyChanged: (b, o, n) => ((FlowListView)b).OnFlowItemsSourceChanged(o as IList, n as IList));

        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
                propertyChanged: (b, o, n) => ((FlowListView)b).BuildRows());

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView),
                propertyChanged: (b, o, n) => ((FlowListView)b).BuildRows());

        public static readonly BindableProperty FlowItemTappedCommandProperty =
            BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView));

        // Two-way so the view model learns which item was tapped (MembershipDetailsPage reads it back).
        public static readonly BindableProperty FlowLastTappedItemProperty =
            BindableProperty.Create(nameof(FlowLastTappedItem), typeof(object), typeof(FlowListView), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty FlowIsLoadingInfiniteProperty =
            BindableProperty.Create(nameof(FlowIsLoadingInfinite), typeof(bool), typeof(FlowListView), false, BindingMode.TwoWay);

        public static readonly BindableProperty FlowIsLoadingInfiniteEnabledProperty =
            BindableProperty.Create(nameof(FlowIsLoadingInfiniteEnabled), typeof(bool), typeof(FlowListView), false);

        public static readonly BindableProperty FlowTotalRecordsProperty =
            BindableProperty.Create(nameof(FlowTotalRecords), typeof(int), typeof(FlowListView), 0);

        public static readonly BindableProperty FlowLoadingCommandProperty =
            BindableProperty.Create(nameof(FlowLoadingCommand), typeof(ICommand), typeof(FlowListView));

        /// <summary>
        /// This template is only held here and nothing shows it while FlowIsLoadingInfinite is
        /// true, whereas the package's list shows it at the end of the list while loading.
        /// </summary>
        public static readonly BindableProperty FlowLoadingTemplateProperty =
            BindableProperty.Create(nameof(FlowLoadingTemplate), typeof(DataTemplate), typeof(FlowListView));

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
            ItemAppearing += OnRowAppearing;
        }

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        // The real package registers its renderers here; the stand-in has nothing to register.
        public static void Init()
        {
        }

        public IList FlowItemsSource
        {
            get { return (IList)GetValue(FlowItemsSourceProperty); }
            set { SetValue(FlowItemsSourceProperty, value); }
        }

        public int FlowColumnCount
        {
            get { return (int)GetValue(FlowColumnCountProperty); }
            set { SetValue(FlowColumnCountProperty, value); }
        }

        public DataTemplate FlowColumnTemplate
        {
            get { return (DataTemplate)GetValue(FlowColumnTemplateProperty); }
            set { SetValue(FlowColumnTemplateProperty, value); }
        }

        public ICommand FlowItemTappedCommand
        {
            get { return (ICommand)GetValue(FlowItemTappedCommandProperty); }
            set { SetValue(FlowItemTappedCommandProperty, value); }
        }

        public object FlowLastTappedItem
        {
            get { return GetValue(FlowLastTappedItemProperty); }
            set { SetValue(FlowLastTappedItemProperty, value); }
        }

        public bool FlowIsLoadingInfinite
        {
            get { return (bool)GetValue(FlowIsLoadingInfiniteProperty); }
            set { SetValue(FlowIsLoadingInfiniteProperty, value); }
        }

        public bool FlowIsLoadingInfiniteEnabled
        {
            get { return (bool)GetValue(FlowIsLoadingInfiniteEnabledProperty); }
            set { SetValue(FlowIsLoadingInfiniteEnabledProperty, value); }
        }

        public int FlowTotalRecords
        {
            get { return (int)GetValue(FlowTotalRecordsProperty); }
            set { SetValue(FlowTotalRecordsProperty, value); }
        }

        public ICommand FlowLoadingCommand
        {
            get { return (ICommand)GetValue(FlowLoadingCommandProperty); }
            set { SetValue(FlowLoadingCommandProperty, value); }
        }

        public DataTemplate FlowLoadingTemplate
        {
            get { return (DataTemplate)GetValue(FlowLoadingTemplateProperty); }
            set { SetValue(FlowLoadingTemplateProperty, value); }
        }

        // Called by a column view's tap: remember the item, tell the view model, raise the event.
        public void TapItem(object item)
        {
            FlowLastTappedItem = item;
            FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item));
            if (FlowItemTappedCommand?.CanExecute(item) == true)
            {
                FlowItemTappedCommand.Execute(item);
            }
        }

        void OnFlowItemsSourceChanged(IList oldItems, IList newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnFlowItemsChanged;
            }

            if (newItems is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnFlowItemsChanged;
            }

            BuildRows();
        }

        void OnFlowItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            BuildRows();
        }

        void BuildRows()
        {
            var items = FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            int columns = Math.Max(1, FlowColumnCount);
            var rows = new List<IList<object>>();
            for (int i = 0; i < items.Count; i += columns)
            {
                rows.Add(items.Skip(i).Take(columns).ToList());
            }

            ItemsSource = rows;
        }

        // Infinite loading: when the last row shows, ask the view model for more, as the real list does.
        void OnRowAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var rows = ItemsSource as IList;
            if (!FlowIsLoadingInfiniteEnabled || FlowIsLoadingInfinite || rows == null || rows.Count == 0
                || e.Item != rows[rows.Count - 1] || (FlowItemsSource?.Count ?? 0) >= FlowTotalRecords)
            {
                return;
            }

            if (FlowLoadingCommand?.CanExecute(null) == true)
            {
                FlowLoadingCommand.Execute(null);
            }
        }

        // One row: a grid with a column per item, each realised from FlowColumnTemplate.
        class FlowRowCell : ViewCell
        {
            readonly FlowListView list;

            public FlowRowCell(FlowListView list)
            {
                this.list = list;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var grid = new Grid { ColumnSpacing = 0 };
                for (int i = 0; i < Math.Max(1, list.FlowColumnCount); i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                }

                int column = 0;
                foreach (var item in (BindingContext as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                {
                    var template = list.FlowColumnTemplate is DataTemplateSelector selector
                        ? selector.SelectTemplate(item, list)
                        : list.FlowColumnTemplate;
                    var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => list.TapItem(item);
                    view.GestureRecognizers.Add(tap);
                    Grid.SetColumn(view, column++);
                    grid.Children.Add(view);
                }

                View = grid;
            }
        }
    }
}
