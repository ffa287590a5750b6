/*
 * A Xamarin.Forms list cell whose content comes from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddTaskTemplateCell : ViewCell
    {
        public AddTaskTemplateCell()
        {
            // Builds the XAML-declared controls for this cell.
            InitializeComponent();
        }
    }
}
