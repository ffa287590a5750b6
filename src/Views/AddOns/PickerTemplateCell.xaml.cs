/*
 * Shows a picker inside a list cell and keeps it in step with an AddOnInput's Models.Input data: a
 * new binding context preselects the stored Result, and each later selection is written back to
 * Result. The selection listener is only attached between appearing and disappearing.
 */
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Models;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerTemplateCell : ViewCell
    {
		public PickerTemplateCell()
		{
			InitializeComponent();
		}

		void Picker_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// An index of -1 means nothing is selected, so it is skipped rather than used to index
			// Options.
			if (e.PropertyName == Picker.SelectedIndexProperty.PropertyName && picker.SelectedIndex > -1)
			{
				//get back bindingContext Data
				var binding = (picker.BindingContext as AddOnInput);
				var data = (binding.Data as Models.Input);

				// Result takes the option at the chosen position, e.g. index 2 stores Options[2].
				data.Result = data.Options[picker.SelectedIndex];
			}
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if (BindingContext != null)
			{
				var binding = (BindingContext as AddOnInput);
				var data = (binding.Data as Models.Input);
				// Only "select" inputs get a preselection.
				switch (data.Type)
				{
					case "select":
						picker.SelectedItem = String.Format("{0}", data.Result as String);
						break;
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			//Listen picker selectedindex
			picker.PropertyChanged += Picker_PropertyChanged;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			//remove listener
			picker.PropertyChanged -= Picker_PropertyChanged;
		}
	}
}
