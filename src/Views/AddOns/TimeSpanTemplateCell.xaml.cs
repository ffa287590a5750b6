/*
 * Defines a Xamarin.Forms list cell whose content is built from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSpanTemplateCell : ViewCell
    {
        public TimeSpanTemplateCell()
        {
            // Builds the cell's views from XAML; named elements stay null until this runs.
            InitializeComponent();
        }
        
    }
}
