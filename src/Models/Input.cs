/*
 * Bindable description of one form input, with its labels, placeholder, type, source, layout,
 * required flag, validation pattern and options. It also holds the entered value in Result, a
 * config object and the text shown for a required field. Every setter returns early when the new
 * value equals the stored one, so PropertyChanged reports only real changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PropertyChanged;

namespace JalreVo.Models
{
    public class Input : INotifyPropertyChanged
    {
		private string label;
		public string Label
		{
			get { return label; }
			set
			{
				if (string.Equals(label, value))
					return;
				label = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Label)));
			}
		}
		private string placeholder;
		public string Placeholder
		{
			get { return placeholder; }
			set
			{
				if (string.Equals(placeholder, value))
					return;
				placeholder = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Placeholder)));
			}
		}
		private string subLabel;
		public string SubLabel
		{
			get { return subLabel; }
			set
			{
				if (string.Equals(subLabel, value))
					return;
				subLabel = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(SubLabel)));
			}
		}

		private string type;
		public string Type
		{
			get { return type; }
			set
			{
				if (string.Equals(type, value))
					return;
				type = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Type)));
			}
		}
		private string source;
		public string Source
		{
			get { return source; }
			set
			{
				if (string.Equals(source, value))
					return;
				source = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Source)));
			}
		}
		private string layout;
		public string Layout
		{
			get { return layout; }
			set
			{
				if (string.Equals(layout, value))
					return;
				layout = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Layout)));
			}
		}
		private bool required;
		public bool Required
		{
			get { return required; }
			set
			{
				if (required == value)
					return;
				required = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Required)));
			}
		}
		private string validationRegEx;
		public string ValidationRegEx
		{
			get { return validationRegEx; }
			set
			{
				if (string.Equals(validationRegEx, value))
					return;
				validationRegEx = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(ValidationRegEx)));
			}
		}
		/// <summary>
		/// Options uses object.Equals, which is normally reference equality for lists. Changing the
		/// current list and assigning it back raises nothing, so bound views see added items only
		/// if the list raises its own notifications or a new list is assigned.
		/// </summary>
		private IList<object> options;
		public IList<object> Options
		{
			get { return options; }
			set
			{
				if (Equals(Options, value))
					return;
				options = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Options)));
			}
		}

		/// <summary>
		/// Result and Config are compared with the static object.Equals, so a type that overrides
		/// Equals decides the outcome. For example, replacing a boxed int 5 with another boxed 5
		/// counts as equal and raises no event.
		/// </summary>
		private object result;
		public object Result
		{
			get { return result; }
			set
			{
				if (Equals(result, value))
					return;
				result = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Result)));
			}
		}

		private InputConfig config;
		public InputConfig Config
		{
			get { return config; }
			set
			{
				if (Equals(config, value))
					return;
				config = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Config)));
			}
		}

		private string requiredText;
		public string RequiredText
		{
			get { return requiredText; }
			set
			{
				if (string.Equals(requiredText, value))
					return;
				requiredText = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(RequiredText)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Handlers are invoked synchronously; with no subscribers the null-conditional call does
		/// nothing.
		/// </summary>
		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}
	}
}
