/*
 * Extends BaseAddOn with listing fields (pricing type, status, category and a components string)
 * plus two display strings for dark appearance. Each setter raises this class's PropertyChanged
 * event only when the value actually changes. IconDark and DescriptionDarkList carry [JsonIgnore],
 * so Newtonsoft.Json never reads them from JSON or writes them to it.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using PropertyChanged;

namespace JalreVo.Models
{
	public class AddOnsByTypeGetResponse : BaseAddOn, INotifyPropertyChanged
	{
		/// <summary>
		/// PricingType, Status and Category are plain ints compared with ==. Setting 0 on a new
		/// instance raises nothing, because 0 is already the field's default.
		/// </summary>
		private int pricingType;
		public int PricingType
		{
			get { return pricingType; }
			set
			{
				if (pricingType == value)
					return;
				pricingType = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(PricingType)));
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
		private string components;
		public string Components
		{
			get { return components; }
			set
			{
				if (string.Equals(components, value))
					return;
				components = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Components)));
			}
		}
		private int category;
		public int Category
		{
			get { return category; }
			set
			{
				if (category == value)
					return;
				category = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Category)));
			}
		}
		private string iconDark;
		[JsonIgnore]
		public string IconDark
		{
			get { return iconDark; }
			set
			{
				if (string.Equals(iconDark, value))
					return;
				iconDark = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(IconDark)));
			}
		}
		private string descriptionDarkList;
		[JsonIgnore]
		public string DescriptionDarkList
		{
			get { return descriptionDarkList; }
			set
			{
				if (string.Equals(descriptionDarkList, value))
					return;
				descriptionDarkList = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(DescriptionDarkList)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}
	}
}
