using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Input;
using JalreVo.Controls;
using Xamarin.Forms;

namespace JalreVo.Helpers.Behaviors
{
    /// <summary>
    /// Behaviours are not part of the visual tree, so they do not inherit a binding context; this
    /// base follows the context of the view it is attached to, so {Binding} works on it.
    /// </summary>
    public abstract class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        protected T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnAssociatedBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnAssociatedBindingContextChanged;
            AssociatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        void OnAssociatedBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = AssociatedObject?.BindingContext;
        }
    }

    /// <summary>
    /// Makes any view tappable: a tap runs Command with CommandParameter and gives a short fade as
    /// feedback.
    /// </summary>
    public class ViewTappedButtonBehavior : BindableBehavior<View>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ViewTappedButtonBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ViewTappedButtonBehavior));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        readonly TapGestureRecognizer _tap = new TapGestureRecognizer();

        public ViewTappedButtonBehavior()
        {
            _tap.Tapped += OnTapped;
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.GestureRecognizers.Add(_tap);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            bindable.GestureRecognizers.Remove(_tap);
            base.OnDetachingFrom(bindable);
        }

        async void OnTapped(object sender, EventArgs e)
        {
            var view = AssociatedObject;
            if (view == null)
            {
                return;
            }

            // The command runs first so that it never waits on the animation.
            if (Command?.CanExecute(CommandParameter) == true)
            {
                Command.Execute(CommandParameter);
            }

            await view.FadeTo(0.4, 100);
            await view.FadeTo(1, 100);
        }
    }

    /// <summary>
    /// Clears an entry's error border as soon as it holds text, and shows it again when the user
    /// empties a field that had text (a field that starts empty is left to the form's check).
    /// </summary>
    public class EmptyEntryValidatorBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is CustomEntry entry)
            {
                if (!string.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    entry.IsBorderErrorVisible = false;
                }
                else if (!string.IsNullOrWhiteSpace(e.OldTextValue))
                {
                    entry.IsBorderErrorVisible = true;
                }
            }
        }
    }

    /// <summary>
    /// The same rule as EmptyEntryValidatorBehavior for the auto-complete search bar.
    /// </summary>
    public class EmptySearchBarValidatorBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is CustomSearchBar searchBar)
            {
                if (!string.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    searchBar.IsBorderErrorVisible = false;
                }
                else if (!string.IsNullOrWhiteSpace(e.OldTextValue))
                {
                    searchBar.IsBorderErrorVisible = true;
                }
            }
        }
    }

    /// <summary>
    /// Keeps an amount of money: digits with at most one decimal point and two decimals. Any other
    /// edit is undone.
    /// </summary>
    public class MoneyEntryBehavior : Behavior<Entry>
    {
        static readonly Regex Money = new Regex(@"^\d*(\.\d{0,2})?$");

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue) && !Money.IsMatch(e.NewTextValue))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }
    }

    /// <summary>
    /// Keeps a percentage: a number from 0 to 100 with at most two decimals. Any other edit is
    /// undone.
    /// </summary>
    public class PercentageEntryBehavior : Behavior<Entry>
    {
        static readonly Regex Number = new Regex(@"^\d*(\.\d{0,2})?$");

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue;
            if (string.IsNullOrEmpty(text) || text == ".")
            {
                return;
            }

            if (!Number.IsMatch(text) || double.Parse(text, CultureInfo.InvariantCulture) > 100)
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }
    }
}
