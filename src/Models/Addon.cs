/*
 * Bindable record of an add-on's id, name and description that raises PropertyChanged whenever one
 * of the three strings changes. Comparison is ordinal, so assigning null over null, or an
 * identical string, is silent.
 */
using System.ComponentModel;
using PropertyChanged;

namespace JalreVo.Models
{
	public class Addon : INotifyPropertyChanged
	{
		private string id;
		public string Id
		{
			get { return id; }
			set
			{
				if (string.Equals(id, value))
					return;
				id = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
			}
		}
		private string name;
		public string Name
		{
			get { return name; }
			set
			{
				if (string.Equals(name, value))
					return;
				name = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
			}
		}
		private string description;
		public string Description
		{
			get { return description; }
			set
			{
				if (string.Equals(description, value))
					return;
				description = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Description)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// With no subscribers the null-conditional invoke skips the call, so values set before any
		/// binding are simply stored.
		/// </summary>
		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}
	}
}
