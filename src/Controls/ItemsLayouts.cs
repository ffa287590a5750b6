/*
 * Three layouts that each build one child view per item by forwarding their own ItemsSource and
 * ItemTemplate properties to Xamarin.Forms' BindableLayout attached properties on themselves.
 * Setting either property runs its propertyChanged callback, which passes the new value straight
 * on. The layout itself keeps no list of children; BindableLayout builds them from the template.
 * RepeaterView and HorizontalListView are stack layouts that differ only in orientation, and
 * ExtendedFlexLayout does the same on a FlexLayout.
 */
using System.Collections;
using Xamarin.Forms;

namespace JalreVo.Controls
{
    /// <summary>
    /// A vertical stack of its items (used inside list cells, where a nested list would not size).
    /// T names the item type for XAML (x:TypeArguments); any items source is accepted.
    /// </summary>
    public class RepeaterView<T> : StackLayout
    {
        /// <summary>
        /// The callback fires only when the value changes, so assigning the same collection again
        /// does not rebuild the children; the cast passes null on when the source is cleared.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView<T>), null,
                propertyChanged: (b, o, n) => BindableLayout.SetItemsSource(b, (IEnumerable)n));

        /// <summary>
        /// Forwarded to BindableLayout in the same way; the two properties are independent, each
        /// passing its own value on when it changes.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView<T>), null,
                propertyChanged: (b, o, n) => BindableLayout.SetItemTemplate(b, (DataTemplate)n));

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
    }

    /// <summary>
    /// A horizontal row of its items; the page puts it inside a horizontal scroll view.
    /// </summary>
    public class HorizontalListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalListView), null,
                propertyChanged: (b, o, n) => BindableLayout.SetItemsSource(b, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(HorizontalListView), null,
                propertyChanged: (b, o, n) => BindableLayout.SetItemTemplate(b, (DataTemplate)n));

        /// <summary>
        /// Orientation is set in the constructor, before XAML attributes are applied, so the row is
        /// horizontal by default while an Orientation attribute in XAML still overrides it.
        /// </summary>
        public HorizontalListView()
        {
            Orientation = StackOrientation.Horizontal;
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
    }

    /// <summary>
    /// A FlexLayout that lays out one child per item of its items source.
    /// </summary>
    public class ExtendedFlexLayout : FlexLayout
    {
        /// <summary>
        /// The same forwarding as the stack layouts; the FlexLayout then places and wraps the
        /// generated children by its own direction and wrap settings.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ExtendedFlexLayout), null,
                propertyChanged: (b, o, n) => BindableLayout.SetItemsSource(b, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ExtendedFlexLayout), null,
                propertyChanged: (b, o, n) => BindableLayout.SetItemTemplate(b, (DataTemplate)n));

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
    }
}
