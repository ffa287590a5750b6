/*
 * Base bindable model with a name, start and end dates and an integer status, giving subclasses
 * three ways to raise PropertyChanged. The setters here pass prebuilt event args. Subclasses can
 * instead call OnPropertyChanged() or RaisePropertyChanged() with no argument and let
 * [CallerMemberName] fill in the calling property's name.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JalreVo.Models
{
	public class BaseModel : INotifyPropertyChanged
	{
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
		private DateTime startDate;
		public DateTime StartDate
		{
			get { return startDate; }
			set
			{
				// DateTime.Equals compares ticks only and ignores Kind. Replacing a Local value
				// with a Utc value that has the same ticks therefore raises no event.
				if (DateTime.Equals(startDate, value))
					return;
				startDate = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(StartDate)));
			}
		}
		private DateTime endDate;
		public DateTime EndDate
		{
			get { return endDate; }
			set
			{
				if (DateTime.Equals(endDate, value))
					return;
				endDate = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndDate)));
			}
		}
		private int status;
		public int Status
		{
			get { return status; }
			set
			{
				if (status == value)
					return;
				status = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Status)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}

		// Subclasses raise by name, under both spellings.
		protected void OnPropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

		protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
	}
}
