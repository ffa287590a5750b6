/*
 * Provides a reusable view that pairs a search bar with a list of string choices, filtering the
 * choices as the user types and copying a tapped choice back into the search bar. Appearance and
 * data are exposed as bindable properties, so a page can bind colors, the full choice list and the
 * filtered list from its view model. Setting ItemSource refreshes the filtered list through the
 * OnPropertyChanged override. The text-changed handler then narrows that list, and the tap handler
 * reads the list's selection. IsStaticSearchBar decides whether the handlers also show, hide and
 * size the list or leave it as laid out.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomAutoCompletePicker : ContentView
    {
        /// <summary>
        /// Defaults to true, in which case neither handler touches the list's visibility or height;
        /// when false, the list appears only while the typed text has matches.
        /// </summary>
        public static readonly BindableProperty IsStaticSearchBarProperty = BindableProperty.Create("IsStaticSearchBar", typeof(bool), typeof(CustomAutoCompletePicker), true, BindingMode.OneWay);
        public bool IsStaticSearchBar
        {
            get
            {
                return (bool)GetValue(IsStaticSearchBarProperty);
            }
            set
            {
                // Every property here follows this pattern: the CLR setter skips an equal value,
                // stores it through SetValue and raises the change by name. A XAML binding writes
                // through the BindableProperty directly, not through this setter, so this check
                // applies only to assignments made from code.
                if (IsStaticSearchBar == value)
                    return;
                SetValue(IsStaticSearchBarProperty, value);
                OnPropertyChanged(nameof(IsStaticSearchBar));
            }
        }

        public static readonly BindableProperty SearchBarBackgroundColorProperty = BindableProperty.Create("SearchBarBackgroundColor", typeof(Color), typeof(CustomAutoCompletePicker), Color.Transparent, BindingMode.OneWay);
        public Color SearchBarBackgroundColor
        {
            get
            {
                return (Color)GetValue(SearchBarBackgroundColorProperty);
            }
            set
            {
                if (SearchBarBackgroundColor == value)
                    return;

                SetValue(SearchBarBackgroundColorProperty, value);
                OnPropertyChanged(nameof(SearchBarBackgroundColor));
            }
        }

        public static readonly BindableProperty ListViewLabelsTextColorProperty = BindableProperty.Create("ListViewLabelsTextColor", typeof(Color), typeof(CustomAutoCompletePicker), Color.Black, BindingMode.OneWay);
        public Color ListViewLabelsTextColor
        {
            get
            {
                return (Color)GetValue(ListViewLabelsTextColorProperty);
            }
            set
            {
                if (ListViewLabelsTextColor == value)
                    return;

                SetValue(ListViewLabelsTextColorProperty, value);
                OnPropertyChanged(nameof(ListViewLabelsTextColor));
            }
        }

        public static readonly BindableProperty ListViewBackgroundColorProperty = BindableProperty.Create("ListViewBackgroundColor", typeof(Color), typeof(CustomAutoCompletePicker), Color.Transparent, BindingMode.OneWay);
        public Color ListViewBackgroundColor
        {
            get
            {
                return (Color)GetValue(ListViewBackgroundColorProperty);
            }
            set
            {
                if (ListViewBackgroundColor == value)
                    return;

                SetValue(ListViewBackgroundColorProperty, value);
                OnPropertyChanged(nameof(ListViewBackgroundColor));
            }
        }

        /// <summary>
        /// TwoWay by default, so a binding on this property also carries values set inside the view
        /// back to its source. The shown handlers only read this list and copy from it.
        /// </summary>
        public static BindableProperty ItemSourceProperty = BindableProperty.Create("ItemSource", typeof(List<string>), typeof(CustomAutoCompletePicker), null, BindingMode.TwoWay);
        public List<string> ItemSource
        {
            get
            {
                return (List<string>)GetValue(ItemSourceProperty);
            }
            set
            {
                // For lists this is reference equality, so assigning the same list instance again
                // is ignored, even after items were added or removed, and FilteredItemSource is
                // not refreshed.
                if (object.Equals(ItemSource, value))
                    return;

                SetValue(ItemSourceProperty, value);
                OnPropertyChanged(nameof(ItemSource));
            }
        }

        /// <summary>
        /// Every assignment inside this view builds a fresh list with ToList, never the ItemSource
        /// instance itself, so replacing or changing it does not alter ItemSource.
        /// </summary>
        public static BindableProperty FilteredItemSourceProperty = BindableProperty.Create("FilteredItemSource", typeof(List<string>), typeof(CustomAutoCompletePicker), null, BindingMode.TwoWay);
        public List<string> FilteredItemSource
        {
            get
            {
                return (List<string>)GetValue(FilteredItemSourceProperty);
            }
            set
            {
                if (object.Equals(FilteredItemSource, value))
                    return;

                SetValue(FilteredItemSourceProperty, value);
                OnPropertyChanged(nameof(FilteredItemSource));
            }
        }

        public static BindableProperty ItemSelectedProperty = BindableProperty.Create("ItemSelected", typeof(string), typeof(CustomAutoCompletePicker), null, BindingMode.TwoWay);
        public string ItemSelected
        {
            get
            {
                return (string)GetValue(ItemSelectedProperty);
            }
            set
            {
                if (string.Equals(ItemSelected, value))
                    return;

                SetValue(ItemSelectedProperty, value);
                OnPropertyChanged(nameof(ItemSelected));
            }
        }

        public static BindableProperty FilterTextProperty = BindableProperty.Create("FilterText", typeof(string), typeof(CustomAutoCompletePicker), null, BindingMode.TwoWay);
        public string FilterText
        {
            get
            {
                return (string)GetValue(FilterTextProperty);
            }
            set
            {
                if (string.Equals(FilterText, value))
                    return;

                SetValue(FilterTextProperty, value);
                OnPropertyChanged(nameof(FilterText));
            }
        }

        public static readonly BindableProperty FilterTextColorProperty = BindableProperty.Create("FilterTextColor", typeof(Color), typeof(CustomAutoCompletePicker), Color.Black, BindingMode.OneWay);
        public Color FilterTextColor
        {
            get
            {
                return (Color)GetValue(FilterTextColorProperty);
            }
            set
            {
                if (FilterTextColor == value)
                    return;

                SetValue(FilterTextColorProperty, value);
                OnPropertyChanged(nameof(FilterTextColor));
            }
        }

        public static BindableProperty IsAutoCompleteProperty = BindableProperty.Create("IsAutoComplete", typeof(bool), typeof(CustomAutoCompletePicker), false, BindingMode.TwoWay);
        public bool IsAutoComplete
        {
            get
            {
                return (bool)GetValue(IsAutoCompleteProperty);
            }
            set
            {
                if (IsAutoComplete == value)
                    return;

                SetValue(IsAutoCompleteProperty, value);
                OnPropertyChanged(nameof(IsAutoComplete));
            }
        }

        public static BindableProperty PlaceHolderTextProperty = BindableProperty.Create("PlaceHolderText", typeof(string), typeof(CustomAutoCompletePicker), null, BindingMode.TwoWay);
        public string PlaceHolderText
        {
            get
            {
                return (string)GetValue(PlaceHolderTextProperty);
            }
            set
            {
                if (string.Equals(PlaceHolderText, value))
                    return;

                SetValue(PlaceHolderTextProperty, value);
                OnPropertyChanged(nameof(PlaceHolderText));
            }
        }

        public static readonly BindableProperty SearchBarBorderColorProperty = BindableProperty.Create("SearchBarBorderColor", typeof(Color), typeof(CustomAutoCompletePicker), Color.Black, BindingMode.OneWay);
        public Color SearchBarBorderColor
        {
            get
            {
                return (Color)GetValue(SearchBarBorderColorProperty);
            }
            set
            {
                if (SearchBarBorderColor == value)
                    return;

                SetValue(SearchBarBorderColorProperty, value);
                OnPropertyChanged(nameof(SearchBarBorderColor));
            }
        }

        public static readonly BindableProperty PlaceHolderColorProperty = BindableProperty.Create("PlaceHolderColor", typeof(Color), typeof(CustomAutoCompletePicker), Color.Black, BindingMode.OneWay);
        public Color PlaceHolderColor
        {
            get
            {
                return (Color)GetValue(PlaceHolderColorProperty);
            }
            set
            {
                if (PlaceHolderColor == value)
                    return;

                SetValue(PlaceHolderColorProperty, value);
                OnPropertyChanged(nameof(PlaceHolderColor));
            }
        }

        public static readonly BindableProperty IsBorderErrorVisibleProperty = BindableProperty.Create("IsBorderErrorVisible", typeof(bool), typeof(CustomAutoCompletePicker), false, BindingMode.OneWay);
        public bool IsBorderErrorVisible
        {
            get
            {
                return (bool)GetValue(IsBorderErrorVisibleProperty);
            }
            set
            {
                if (IsBorderErrorVisible == value)
                    return;

                SetValue(IsBorderErrorVisibleProperty, value);
                OnPropertyChanged(nameof(IsBorderErrorVisible));
            }
        }

        public static readonly BindableProperty BorderErrorColorProperty = BindableProperty.Create("BorderErrorColor", typeof(Color), typeof(CustomAutoCompletePicker), Color.Transparent, BindingMode.OneWay);
        public Color BorderErrorColor
        {
            get
            {
                return (Color)GetValue(BorderErrorColorProperty);
            }
            set
            {
                if (BorderErrorColor == value)
                    return;

                SetValue(BorderErrorColorProperty, value);
                OnPropertyChanged(nameof(BorderErrorColor));
            }
        }

        /// <summary>
        /// Defaults to an empty string rather than null, unlike the other text properties, so a
        /// binding to it starts with an empty value.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create("ErrorText", typeof(string), typeof(CustomAutoCompletePicker), string.Empty, BindingMode.TwoWay);
        public string ErrorText
        {
            get
            {
                return (string)GetValue(ErrorTextProperty);
            }
            set
            {
                if (string.Equals(ErrorText, value))
                    return;

                SetValue(ErrorTextProperty, value);
                OnPropertyChanged(nameof(ErrorText));
            }
        }

        public static readonly BindableProperty IsBorderActiveProperty = BindableProperty.Create("IsBorderActive", typeof(bool), typeof(CustomAutoCompletePicker), true, BindingMode.OneWay);
        public bool IsBorderActive
        {
            get
            {
                return (bool)GetValue(IsBorderActiveProperty);
            }
            set
            {
                if (IsBorderActive == value)
                    return;

                SetValue(IsBorderActiveProperty, value);
                OnPropertyChanged(nameof(IsBorderActive));
            }
        }

        /// <summary>
        /// InitializeComponent must run first, because searchBar and itemList exist only after it
        /// has built the XAML children.
        /// </summary>
        public CustomAutoCompletePicker()
        {
            InitializeComponent();
            // Any binding declared on the two children without an explicit source therefore
            // resolves against this control's own properties, not the page's context.
            searchBar.BindingContext = itemList.BindingContext = this;
            // Copies an existing selection into the search bar so the text agrees with the list;
            // with no selection the text keeps its XAML value.
            if (itemList.SelectedItem != null)
            {
                searchBar.Text = (string)itemList.SelectedItem;
            }
        }

        /// <summary>
        /// BindableObject calls this for every property change, including changes that bindings
        /// make through SetValue. That is why the ItemSource sync lives here rather than in the
        /// setter.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == ItemSourceProperty.PropertyName)
            {
                // A null or empty ItemSource leaves FilteredItemSource as it was, so earlier
                // choices stay listed until the text changes, when Handle_TextChanged treats the
                // missing list as empty. A non-empty list replaces the filtered list with a full
                // copy, dropping any filter from the current text.
                if (ItemSource != null && ItemSource.Count > 0)
                {
                    FilteredItemSource = ItemSource.ToList<string>();
                }
            }
        }

        /// <summary>
        /// Takes the text from itemList.SelectedItem, not from e.Item; a null selection casts to
        /// null and clears the search bar.
        /// </summary>
        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            searchBar.Text = (string)itemList.SelectedItem;
            // In static mode the list stays visible after a choice.
            if (!IsStaticSearchBar) itemList.IsVisible = false;
        }

        /// <summary>
        /// Rebuilds FilteredItemSource from ItemSource on every edit instead of narrowing the
        /// previous result, so deleting characters widens the matches again. Every item must be
        /// non-null, since each one is upper-cased. ToUpper follows the current culture.
        /// </summary>
        void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Null and empty text are treated alike: all choices are restored, but in dynamic mode
            // the list is hidden until the user types.
            if (string.IsNullOrEmpty(searchBar.Text))
            {
                // A missing ItemSource yields an empty list rather than a null FilteredItemSource.
                FilteredItemSource = (ItemSource ?? new List<string>()).ToList<string>();
                if (!IsStaticSearchBar)
                {
                    itemList.IsVisible = false;
                }
            }
            else
            {
                // Matching is case-insensitive because both sides are upper-cased, and it finds
                // the text anywhere in a choice. For example, "an" matches "Banana" and "ANT".
                // This branch and the empty-text branch both read ItemSource, and treat a list
                // not yet supplied as empty.
                FilteredItemSource = (ItemSource ?? new List<string>()).Where(p => p.ToUpper().Contains(searchBar.Text.ToUpper())).ToList();
                if (!IsStaticSearchBar)
                {
                    // Shown only when at least one choice matches, so a search with no hits hides
                    // the list instead of showing an empty box.
                    itemList.IsVisible = (FilteredItemSource.Count == 0 ? false : true);

                    // Sizes the list at 52 units per match for up to five matches and caps it at
                    // 260. For example, 3 matches give 156, and 8 matches give 260.
                    if (FilteredItemSource.Count <= 5)
                    {
                        itemList.HeightRequest = FilteredItemSource.Count * 52;
                    }
                    else
                    {
                        // The cap equals 5 × 52, so the height does not jump when the count passes
                        // five.
                        itemList.HeightRequest = 260;
                    }
                }
            }
        }
    }
}
