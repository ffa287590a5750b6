/*
 * Adds an autocomplete flag to the Xamarin.Forms search bar, plus the same border and error-state
 * bindable properties used by the custom entry and picker. The class has no access modifier, so it
 * is internal and visible only inside this assembly. Values sit in the bindable property system
 * with defaults. Nothing here reacts to them, so any autocomplete or border behaviour must come
 * from code that reads them. Each setter skips unchanged values and otherwise stores the new value
 * and notifies.
 */
using System;

using Xamarin.Forms;

namespace JalreVo.Controls
{
    class CustomSearchBar : SearchBar
    {
        /// <summary>
        /// Off by default. TwoWay lets a bound view model turn it on and also see changes made on
        /// the control side.
        /// </summary>
        public static readonly BindableProperty IsAutoCompleteProperty = BindableProperty.Create(nameof(IsAutoComplete), typeof(bool), typeof(CustomSearchBar), false, BindingMode.TwoWay);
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

        /// <summary>
        /// False by default, so the error border stays hidden until something sets it to true.
        /// </summary>
        public static readonly BindableProperty IsBorderErrorVisibleProperty = BindableProperty.Create(nameof(IsBorderErrorVisible), typeof(bool), typeof(CustomSearchBar), false, BindingMode.TwoWay);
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

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomSearchBar), Color.White, BindingMode.TwoWay);
        public Color BorderColor
        {
            get
            {
                return (Color)GetValue(BorderColorProperty);
            }
            set
            {
                if (BorderColor == value)
                    return;

                SetValue(BorderColorProperty, value);
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        /// <summary>
        /// Defaults to Transparent while the normal border defaults to White, so the two colours
        /// differ from the start.
        /// </summary>
        public static readonly BindableProperty BorderErrorColorProperty = BindableProperty.Create(nameof(BorderErrorColor), typeof(Color), typeof(CustomSearchBar), Color.Transparent, BindingMode.TwoWay);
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
        /// The default is an empty string rather than null, so reading ErrorText before any
        /// assignment gives "". A null assigned later is kept, because ordinal equality does not
        /// match null with empty.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(CustomSearchBar), string.Empty, BindingMode.OneWay);
        public string ErrorText
        {
            get
            {
                return (string)GetValue(ErrorTextProperty);
            }
            set
            {
                if (string.Equals(ErrorText, value, StringComparison.Ordinal))
                    return;

                SetValue(ErrorTextProperty, value);
                OnPropertyChanged(nameof(ErrorText));
            }
        }

        public static readonly BindableProperty IsBorderActiveProperty = BindableProperty.Create(nameof(IsBorderActive), typeof(bool), typeof(CustomSearchBar), true, BindingMode.TwoWay);
        public bool IsBorderActive
        {
            get
            {
                return (bool)GetValue(IsBorderActiveProperty);
            }
            set
            {
                // Returning here avoids a SetValue call and an OnPropertyChanged raise when
                // nothing has changed.
                if (IsBorderActive == value)
                    return;

                SetValue(IsBorderActiveProperty, value);
                OnPropertyChanged(nameof(IsBorderActive));
            }
        }
    }
}
