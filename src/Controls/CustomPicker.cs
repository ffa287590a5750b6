/*
 * Gives the Xamarin.Forms picker the same border and error-state bindable properties as the custom
 * entry, with matching defaults and binding modes, so both controls can be styled and validated
 * alike. Values live in the bindable property system, and nothing here renders them. Every CLR
 * setter compares the new value with the current one and returns if they are equal. Otherwise it
 * calls SetValue and raises a property change.
 */
using System;

using Xamarin.Forms;

namespace JalreVo.Controls
{
    public class CustomPicker : Picker
    {
        /// <summary>
        /// Bindings and styles write through this BindableProperty directly, not through the CLR
        /// wrapper below. The early-return check in the setter therefore applies only to code that
        /// assigns the property.
        /// </summary>
        public static readonly BindableProperty IsBorderErrorVisibleProperty = BindableProperty.Create(nameof(IsBorderErrorVisible), typeof(bool), typeof(CustomPicker), false, BindingMode.TwoWay);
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

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomPicker), Color.White, BindingMode.TwoWay);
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
        /// Defaults to Color.Transparent, a colour with zero alpha, until a page or style supplies
        /// one.
        /// </summary>
        public static readonly BindableProperty BorderErrorColorProperty = BindableProperty.Create(nameof(BorderErrorColor), typeof(Color), typeof(CustomPicker), Color.Transparent, BindingMode.TwoWay);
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
        /// The comparison is ordinal, so "Error" and "error" count as different text. A change of
        /// case alone still updates the value and notifies.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(CustomPicker), string.Empty, BindingMode.OneWay);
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

        /// <summary>
        /// Defaults to true, the only one of the two boolean flags that starts on.
        /// </summary>
        public static readonly BindableProperty IsBorderActiveProperty = BindableProperty.Create(nameof(IsBorderActive), typeof(bool), typeof(CustomPicker), true, BindingMode.TwoWay);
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
    }
}
