/*
 * Shows a Member's stock quantity in a list cell's entry and asks the page's view model to
 * recalculate its chart. The cell passes its AddOnInput to CalculateChartCommand on its
 * grandparent's binding context once when it gets a parent, then again on each text edit while
 * shown.
 */
namespace JalreVo.Views.AddOns {
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.CompilerServices;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using JalreVo.Models;
	using JalreVo.Models.Requests;
	using JalreVo.ViewModels;
	
	
	public partial class EditMemberSpitballParticipationTemplaceCell : global::Xamarin.Forms.ViewCell {
		
		public EditMemberSpitballParticipationTemplaceCell() {
			this.InitializeComponent();
		}

		protected override void OnBindingContextChanged() {
			base.OnBindingContextChanged();
			// Only AddOnInput contexts fill the entry; any other context leaves its text
			// unchanged.
			if(BindingContext is AddOnInput){
				Member data = (BindingContext as AddOnInput).Data as Member;
				this.entryStocks.Text = $"{data.StockQuantity}";
			}
		}
		
		protected override void OnParentSet(){
			base.OnParentSet();

			if(Parent != null){
				((Parent.Parent).BindingContext as AddOnPageViewModel).CalculateChartCommand.Execute(BindingContext as AddOnInput);
			}
		}

        private void Entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The entry raises this for every property, so this filters to text edits only.
                if(e.PropertyName == Entry.TextProperty.PropertyName && Parent != null){
                    (Parent.Parent.BindingContext as AddOnPageViewModel)?.CalculateChartCommand.Execute(BindingContext as AddOnInput);
                }

            }
            catch (Exception ex){
                // Errors go to App Center rather than escaping the event handler.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing so a shown cell holds one subscription.
            this.entryStocks.PropertyChanged += Entry_PropertyChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.entryStocks.PropertyChanged -= Entry_PropertyChanged;
        }
	}
}
