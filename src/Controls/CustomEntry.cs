/*
 * Extends the Xamarin.Forms text entry with five bindable properties for a border and an error
 * state: whether the border is active, its normal and error colours, whether the error border
 * shows, and the error text. The class only stores these values in the bindable property system,
 * with defaults and change notification. Nothing here draws them, so code elsewhere that reads
 * them decides how they look. Each CLR setter returns early when the value is unchanged, then
 * writes through SetValue and raises a property change.
 */
using System;

using Xamarin.Forms;

namespace JalreVo.Controls
{
    public class CustomEntry : Entry
    {
        /// <summary>
        /// Defaults to false, so a new entry shows no error border. TwoWay means a binding on this
        /// property also pushes changes made on the control back to its source.
        /// </summary>
        public static readonly BindableProperty IsBorderErrorVisibleProperty = BindableProperty.Create(nameof(IsBorderErrorVisible), typeof(bool), typeof(CustomEntry), false, BindingMode.TwoWay);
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

        /// <summary>
        /// White is the default normal border colour. Color equality compares components, so
        /// assigning an identical colour does nothing.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomEntry), Color.White, BindingMode.TwoWay);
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

        public static readonly BindableProperty BorderErrorColorProperty = BindableProperty.Create(nameof(BorderErrorColor), typeof(Color), typeof(CustomEntry), Color.Transparent, BindingMode.TwoWay);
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
        /// OneWay, unlike the others, so the value flows only from the source. The ordinal check
        /// treats null and empty as different, so assigning null over the empty default does store
        /// null.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(CustomEntry), string.Empty, BindingMode.OneWay);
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
        /// True by default, so the border is active unless something turns it off.
        /// </summary>
        public static readonly BindableProperty IsBorderActiveProperty = BindableProperty.Create(nameof(IsBorderActive), typeof(bool), typeof(CustomEntry), true, BindingMode.TwoWay);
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
