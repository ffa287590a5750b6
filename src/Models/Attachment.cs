/*
 * Bindable attachment record holding an id, an integer type, a description and a path. Each
 * property raises PropertyChanged only when the new value differs from the stored one.
 */
using System.ComponentModel;

namespace JalreVo.Models
{
	public class Attachment : INotifyPropertyChanged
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
		/// <summary>
		/// Type is an int that starts at 0 on a fresh instance, so assigning 0 first raises no
		/// notification.
		/// </summary>
		private int type;
		public int Type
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
		/// <summary>
		/// Path is stored exactly as given, with no normalisation. Two spellings of the same
		/// location count as different, and switching between them raises.
		/// </summary>
		private string path;
		public string Path
		{
			get { return path; }
			set
			{
				if (string.Equals(path, value))
					return;
				path = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Path)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}
	}
}
