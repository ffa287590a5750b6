/*
 * Bindable chart entry holding a numeric value, a label, a value label and fill and text colours,
 * with a helper that turns a colour into a hex string. The constructor assigns value, label and
 * colour through the setters. TextColor and ValueLabel stay at their defaults until they are
 * assigned.
 */
using System;
using System.ComponentModel;
using PropertyChanged;
using SkiaSharp;
using Xamarin.Forms;
using JalreVo.Helpers;
using JalreVo.Services;

namespace JalreVo.Models
{
	public class ChartData : IGraphEntry, INotifyPropertyChanged
	{
		private float value;
		public float Value
		{
			get { return value; }
			set
			{
				// Float comparison uses ==, and NaN never equals itself. Assigning NaN therefore
				// raises PropertyChanged every time, even when NaN is already stored.
				if (this.value == value)
					return;
				this.value = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Value)));
			}
		}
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
		private string valueLabel;
		public string ValueLabel
		{
			get { return valueLabel; }
			set
			{
				if (string.Equals(valueLabel, value))
					return;
				valueLabel = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(ValueLabel)));
			}
		}
		private Color color;
		public Color Color
		{
			get { return color; }
			set
			{
				if (color == value)
					return;
				color = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Color)));
			}
		}
		private Color textColor;
		public Color TextColor
		{
			get { return textColor; }
			set
			{
                if (textColor == value)
					return;
				textColor = value;
				OnPropertyChanged(new PropertyChangedEventArgs(nameof(TextColor)));
			}
		}

		public ChartData(float value, string label, Color color)
        {
			Value = value;
			Label = label;
			Color = color;
        }

		/// <summary>
		/// Works on the colour passed in, not on this entry's Color, and drops alpha. Each channel
		/// is scaled by 255 and truncated: for R=1, G=0.5, B=0, 0.5×255=127.5 becomes 127, giving
		/// "#FF7F00".
		/// </summary>
		public string GetHexString(Color color)
		{
			var red = (int)(color.R * 255);
			var green = (int)(color.G * 255);
			var blue = (int)(color.B * 255);
			var hex = $"#{red:X2}{green:X2}{blue:X2}";
			return hex;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}
	}
}
