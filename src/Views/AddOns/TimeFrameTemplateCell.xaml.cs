/*
 * Code-behind for a Xamarin.Forms list cell whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeFrameTemplateCell : ViewCell
    {
        public TimeFrameTemplateCell ()
        {
            // Builds the cell's views from the paired XAML; named elements stay null until this
            // runs.
            InitializeComponent ();
        }
    }
}
