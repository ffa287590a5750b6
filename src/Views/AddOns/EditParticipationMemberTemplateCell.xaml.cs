/*
 * Keeps a chart current from a list cell: on each text change and whenever the cell is attached,
 * it runs the calculate-chart command of the view model two parents up, passing the cell's bound
 * input.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Models;
using JalreVo.ViewModels;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditParticipationMemberTemplateCell : ViewCell
    {
        public EditParticipationMemberTemplateCell()
        {
            InitializeComponent();
        }

        public void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Parent != null)
                (Parent.Parent.BindingContext as AddOnPageViewModel).CalculateChartCommand.Execute((BindingContext as AddOnInput));
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Skipped when the cell is detached, since Parent is then null.
            if (Parent != null)
                (Parent.Parent.BindingContext as AddOnPageViewModel).CalculateChartCommand.Execute((BindingContext as AddOnInput));
        }
    }
}
