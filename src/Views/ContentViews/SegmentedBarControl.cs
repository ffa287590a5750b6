/*
 * Draws the tab row from a list of strings and keeps its colours in step with the selection. Build
 * makes every tab view again whenever Children or IsFixed gets a new value. Colour repaints the
 * views already there whenever ItemSelected or one of the three colours changes, so a colour
 * change never needs a rebuild. Both work on _tabs, whose children Build makes as small stacks of
 * a button followed by a line two units high, the shape Colour depends on. Only Select, reached
 * from a button's Clicked, reports a change outward.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalreVo.Views.ContentViews
{
    /// <summary>
    /// A row of tabs, one button per string in Children, with a line under the selected one.
    /// Tapping a tab raises SelectedItemChanged and runs SelectedItemChangedCommand with the tab's
    /// text. Without a valid selection the first tab is selected.
    /// </summary>
    public class SegmentedBarControl : ContentView
    {
        /// <summary>
        /// Runs Build only when a different list is assigned; adding strings to the list already
        /// set changes no tabs.
        /// </summary>
        public static readonly BindableProperty ChildrenProperty =
            BindableProperty.Create(nameof(Children), typeof(List<string>), typeof(SegmentedBarControl), null,
                propertyChanged: (b, o, n) => ((SegmentedBarControl)b).Build());

        /// <summary>
        /// Two-way so a tap's choice reaches the bound view model; setting it from outside only
        /// repaints and raises neither the event nor the command.
        /// </summary>
        public static readonly BindableProperty ItemSelectedProperty =
            BindableProperty.Create(nameof(ItemSelected), typeof(string), typeof(SegmentedBarControl), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SegmentedBarControl)b).Colour());

        public static readonly BindableProperty SelectedItemChangedCommandProperty =
            BindableProperty.Create(nameof(SelectedItemChangedCommand), typeof(ICommand), typeof(SegmentedBarControl));

        /// <summary>
        /// All three colours default to black, so until they are set the selected tab differs only
        /// by its line, which is transparent on the other tabs.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SegmentedBarControl), Color.Black,
                propertyChanged: (b, o, n) => ((SegmentedBarControl)b).Colour());

        public static readonly BindableProperty SelectedTextColorProperty =
            BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(SegmentedBarControl), Color.Black,
                propertyChanged: (b, o, n) => ((SegmentedBarControl)b).Colour());

        public static readonly BindableProperty SelectedLineColorProperty =
            BindableProperty.Create(nameof(SelectedLineColor), typeof(Color), typeof(SegmentedBarControl), Color.Black,
                propertyChanged: (b, o, n) => ((SegmentedBarControl)b).Colour());

        // Scrolling the selected tab into view was the renderer's job; without one it is held only.
        public static readonly BindableProperty AutoScrollProperty =
            BindableProperty.Create(nameof(AutoScroll), typeof(bool), typeof(SegmentedBarControl), false);

        /// <summary>
        /// Needs a rebuild, not a repaint, because each tab stack's width option is fixed when
        /// Build creates it.
        /// </summary>
        public static readonly BindableProperty IsFixedProperty =
            BindableProperty.Create(nameof(IsFixed), typeof(bool), typeof(SegmentedBarControl), false,
                propertyChanged: (b, o, n) => ((SegmentedBarControl)b).Build());

        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;

        /// <summary>
        /// Each child is a vertical stack holding the tab's Button at index 0 and its BoxView line
        /// at index 1; Colour casts by that order.
        /// </summary>
        readonly StackLayout _tabs = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };

        public SegmentedBarControl()
        {
            // The horizontal ScrollView lets tabs that are not fixed run past the control's width.
            Content = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = _tabs };
        }

        /// <summary>
        /// The tab texts; hides Layout's children because callers assign a list of strings.
        /// </summary>
        public new List<string> Children
        {
            get { return (List<string>)GetValue(ChildrenProperty); }
            set { SetValue(ChildrenProperty, value); }
        }

        public string ItemSelected
        {
            get { return (string)GetValue(ItemSelectedProperty); }
            set { SetValue(ItemSelectedProperty, value); }
        }

        public ICommand SelectedItemChangedCommand
        {
            get { return (ICommand)GetValue(SelectedItemChangedCommandProperty); }
            set { SetValue(SelectedItemChangedCommandProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public Color SelectedTextColor
        {
            get { return (Color)GetValue(SelectedTextColorProperty); }
            set { SetValue(SelectedTextColorProperty, value); }
        }

        public Color SelectedLineColor
        {
            get { return (Color)GetValue(SelectedLineColorProperty); }
            set { SetValue(SelectedLineColorProperty, value); }
        }

        public bool AutoScroll
        {
            get { return (bool)GetValue(AutoScrollProperty); }
            set { SetValue(AutoScrollProperty, value); }
        }

        public bool IsFixed
        {
            get { return (bool)GetValue(IsFixedProperty); }
            set { SetValue(IsFixedProperty, value); }
        }

        void Build()
        {
            // Old tab views go away together with their Clicked handlers; every tab is made again
            // from Children.
            _tabs.Children.Clear();
            var tabs = Children ?? new List<string>();
            foreach (var text in tabs)
            {
                var button = new Button { Text = text, BackgroundColor = Color.Transparent, StyleId = text };
                // Each pass of the foreach has its own text, so every handler selects its own tab;
                // two tabs with the same text both show as selected in Colour.
                button.Clicked += (sender, e) => Select(text);
                // An unselected tab keeps its line but paints it transparent, so every tab keeps
                // the same height.
                var line = new BoxView { HeightRequest = 2 };
                _tabs.Children.Add(new StackLayout
                {
                    Spacing = 0,
                    // Fixed tabs share the width; otherwise each takes its own width and the row
                    // scrolls.
                    HorizontalOptions = IsFixed ? LayoutOptions.FillAndExpand : LayoutOptions.Start,
                    Children = { button, line }
                });
            }

            // A null or unknown selection falls back to the first tab. For example, Children ["A",
            // "B"] with ItemSelected "C" becomes "A". That assignment repaints through
            // ItemSelected's propertyChanged, which is why Colour is called only in the other
            // branch. An empty list leaves ItemSelected as it was.
            if (tabs.Count > 0 && !tabs.Contains(ItemSelected))
            {
                ItemSelected = tabs[0];
            }
            else
            {
                Colour();
            }
        }

        // Only a tap reports the change: a bound or default selection comes while the page is still
        // loading its XAML, before its x:Name fields are set, and the pages' handlers read them.
        void Select(string text)
        {
            // A tap on the tab that is already selected raises nothing.
            if (text == ItemSelected)
            {
                return;
            }
            ItemSelected = text;
            // Gives the first match when texts repeat, and -1 only if Children is null.
            var index = Children?.IndexOf(ItemSelected) ?? -1;
            SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(ItemSelected, index));
            // A command whose CanExecute is false is skipped, but the new selection and the event
            // raised above stand.
            if (SelectedItemChangedCommand?.CanExecute(ItemSelected) == true)
            {
                SelectedItemChangedCommand.Execute(ItemSelected);
            }
        }

        void Colour()
        {
            // Relies on Build's shape for each child; a child of any other shape would fail these
            // casts.
            foreach (StackLayout tab in _tabs.Children)
            {
                var button = (Button)tab.Children[0];
                var selected = button.Text == ItemSelected;
                button.TextColor = selected ? SelectedTextColor : TextColor;
                ((BoxView)tab.Children[1]).Color = selected ? SelectedLineColor : Color.Transparent;
            }
        }
    }
}
