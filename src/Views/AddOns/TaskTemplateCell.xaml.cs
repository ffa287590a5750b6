/*
 * Code-behind for a list cell whose layout is declared in XAML.
 */
using Xamarin.Forms;

namespace JalreVo.Views.AddOns
{
    public partial class TaskTemplateCell : ViewCell
    {
        public TaskTemplateCell()
        {
            // Loads the XAML layout so the cell has its views.
            InitializeComponent();
        }
    }
}
