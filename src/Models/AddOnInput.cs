/*
 * Holds the description of one add-on form field (labels, type, layout, validation pattern,
 * options) plus UI-only state, and notifies bound views of each change. Every setter compares the
 * new value with the stored one and returns early when they are equal, so PropertyChanged fires
 * only on a real change. Strings use ordinal, case-sensitive comparison, so changing "a" to "A"
 * still raises. SubType, Data, IsBusy and Step carry [JsonIgnore], so Newtonsoft.Json neither
 * writes them nor fills them from JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using PropertyChanged;
using JalreVo.Helpers;

namespace JalreVo.Models
{
    public class AddOnInput : INotifyPropertyChanged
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

		private AddOnType type;
		public AddOnType Type
		{
			get { return type; }
			set
			{
				if (type == value)
					return;
				type = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Type)));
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
		/// Options is compared with object.Equals, which for a list means reference equality unless
		/// the list type overrides it. Assigning the same list instance back after adding items
		/// raises no event, while a new list holding identical items does.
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

		private AddOnSubType subType;
		[JsonIgnore]
		public AddOnSubType SubType
		{
			get { return subType; }
			set
			{
				if (subType == value)
					return;
				subType = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(SubType)));
			}
		}

        /// <summary>
        /// Data is compared with the static object.Equals, so the stored value's own Equals
        /// override decides the outcome; two nulls count as equal and raise nothing.
        /// </summary>
        private object data;
		[JsonIgnore]
        public object Data
        {
            get { return data; }
            set
            {
                if (Equals(data, value))
                    return;
                data = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Data)));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
		
		private bool isBusy;
		[JsonIgnore]
		public bool IsBusy
		{
			get { return isBusy; }
			set
			{
				if (isBusy == value)
					return;
				isBusy = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsBusy)));
			}
		}
		private int step;
		[JsonIgnore]
		public int Step
		{
			get { return step; }
			set
			{
				if (step == value)
					return;
				step = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Step)));
			}
		}

		/// <summary>
		/// The null-conditional invoke turns a change with no subscribers into a no-op. Handlers
		/// run synchronously on the setter's thread before the setter returns.
		/// </summary>
		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}
	}
}
