/*
 * Xamarin.Forms page whose content is defined entirely by its XAML markup.
 */
using Xamarin.Forms;

namespace JalreVo.Views.Timesheet
{
    public partial class AgreementTimesheetPage : ContentPage
    {
        public AgreementTimesheetPage()
        {
            // Builds the page's elements declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
