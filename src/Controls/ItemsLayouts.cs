using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace JalreVo.Controls
{
    /// <summary>
    /// Realises an items source into a layout's children: one view per item, made from the item
    /// template (a ViewCell's view is unwrapped) with the item as its binding context. It rebuilds
    /// when the source is replaced or, for an observable collection, changed.
    /// </summary>
    internal sealed class ItemsRealiser
    {
        readonly Layout<View> _layout;
        IEnumerable _items;
        DataTemplate _template;

        public ItemsRealiser(Layout<View> layout)
        {
            _layout = layout;
        }

        public void Update(IEnumerable items, DataTemplate template)
        {
            if (!ReferenceEquals(_items, items))
            {
                if (_items is INotifyCollectionChanged oldItems)
                {
                    oldItems.CollectionChanged -= OnCollectionChanged;
                }
                if (items is INotifyCollectionChanged newItems)
                {
                    newItems.CollectionChanged += OnCollectionChanged;
                }
            }

            _items = items;
            _template = template;
            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Lists are often filled from a background load; children may only change on the UI
            // thread.
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(Rebuild);
            }
            else
            {
                Rebuild();
            }
        }

        void Rebuild()
        {
            _layout.Children.Clear();
            if (_items == null || _template == null)
            {
                return;
            }

            foreach (var item in _items)
            {
                var view = CreateView(_template, item, _layout);
                if (view != null)
                {
                    _layout.Children.Add(view);
                }
            }
        }

        public static View CreateView(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, container);
            }

            var content = template?.CreateContent();
            var view = content is ViewCell cell ? cell.View : content as View;
            if (view != null)
            {
                view.BindingContext = item;
            }
            return view;
        }
    }

    /// <summary>
    /// A vertical stack of its items (used inside list cells, where a nested list would not size).
    /// T names the item type for XAML (x:TypeArguments); any items source is accepted.
    /// </summary>
    public class RepeaterView<T> : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView<T>), null, propertyChanged: OnItemsChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView<T>), null, propertyChanged: OnItemsChanged);

        readonly ItemsRealiser _realiser;

        public RepeaterView()
        {
            _realiser = new ItemsRealiser(this);
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (RepeaterView<T>)bindable;
            view._realiser.Update(view.ItemsSource, view.ItemTemplate);
        }
    }

    /// <summary>
    /// A horizontal row of its items; the page puts it inside a horizontal scroll view.
    /// </summary>
    public class HorizontalListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalListView), null, propertyChanged: OnItemsChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(HorizontalListView), null, propertyChanged: OnItemsChanged);

        readonly ItemsRealiser _realiser;

        public HorizontalListView()
        {
            Orientation = StackOrientation.Horizontal;
            _realiser = new ItemsRealiser(this);
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (HorizontalListView)bindable;
            view._realiser.Update(view.ItemsSource, view.ItemTemplate);
        }
    }

    /// <summary>
    /// A FlexLayout that lays out one child per item of its items source.
    /// </summary>
    public class ExtendedFlexLayout : FlexLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ExtendedFlexLayout), null, propertyChanged: OnItemsChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ExtendedFlexLayout), null, propertyChanged: OnItemsChanged);

        readonly ItemsRealiser _realiser;

        public ExtendedFlexLayout()
        {
            _realiser = new ItemsRealiser(this);
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ExtendedFlexLayout)bindable;
            view._realiser.Update(view.ItemsSource, view.ItemTemplate);
        }
    }
}
