// Stand-in for Syncfusion.SfListView.XForms (SfListView, GridLayout, SelectionMode) and the
// Syncfusion.DataSource types it exposes: written from the app's calls; not the real package.
// SfListView is a plain Xamarin.Forms ListView, so it realises ItemsSource like any list and the text
// screen walks it. Syncfusion templates hold views, not cells, so each template is wrapped in a
// ViewCell; the header template becomes the list's header view. Items are shown ungrouped and in one
// column: GroupDescriptors and LayoutManager are kept, not laid out.
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class SfListView : Xamarin.Forms.ListView
    {
        public static readonly BindableProperty HeaderSizeProperty =
            BindableProperty.Create(nameof(HeaderSize), typeof(double), typeof(SfListView), 0d);

        public static readonly BindableProperty ItemSizeProperty =
            BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 48d);

        // Syncfusion's own SelectionMode (it has Multiple), hiding ListView's.
        public static new readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(Syncfusion.ListView.XForms.SelectionMode), typeof(SfListView),
                Syncfusion.ListView.XForms.SelectionMode.Single);

        public static readonly BindableProperty LayoutManagerProperty =
            BindableProperty.Create(nameof(LayoutManager), typeof(LayoutBase), typeof(SfListView));

        DataTemplate wrappedItemTemplate;

        public double HeaderSize
        {
            get { return (double)GetValue(HeaderSizeProperty); }
            set { SetValue(HeaderSizeProperty, value); }
        }

        public double ItemSize
        {
            get { return (double)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        public new Syncfusion.ListView.XForms.SelectionMode SelectionMode
        {
            get { return (Syncfusion.ListView.XForms.SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public LayoutBase LayoutManager
        {
            get { return (LayoutBase)GetValue(LayoutManagerProperty); }
            set { SetValue(LayoutManagerProperty, value); }
        }

        public Syncfusion.DataSource.DataSource DataSource { get; } = new Syncfusion.DataSource.DataSource();

        // Swapped before the list hears of the change, so it never builds items from a view template.
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName == ItemTemplateProperty.PropertyName && ItemTemplate != null
                && ItemTemplate != wrappedItemTemplate && !(ItemTemplate is DataTemplateSelector))
            {
                var template = ItemTemplate;
                wrappedItemTemplate = new DataTemplate(() =>
                {
                    var content = template.CreateContent();
                    return content as Cell ?? new ViewCell { View = (View)content };
                });
                ItemTemplate = wrappedItemTemplate;
            }
            else if (propertyName == HeaderTemplateProperty.PropertyName && HeaderTemplate != null)
            {
                // As a view the header inherits the list's binding context, as Syncfusion's does.
                var header = HeaderTemplate.CreateContent();
                HeaderTemplate = null;
                Header = header;
            }

            base.OnPropertyChanged(propertyName);
        }
    }

    public enum SelectionMode
    {
        None,
        Single,
        SingleDeselect,
        Multiple,
    }

    public abstract class LayoutBase : BindableObject
    {
    }

    public class GridLayout : LayoutBase
    {
        public static readonly BindableProperty SpanCountProperty =
            BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(GridLayout), 1);

        public int SpanCount
        {
            get { return (int)GetValue(SpanCountProperty); }
            set { SetValue(SpanCountProperty, value); }
        }
    }
}

namespace Syncfusion.DataSource
{
    using System;

    public class DataSource
    {
        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();
    }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }

        public Func<object, object> KeySelector { get; set; }
    }
}
