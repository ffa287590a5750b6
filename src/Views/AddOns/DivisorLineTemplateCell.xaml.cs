/*
 * Defines a ViewCell whose content is built from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JalreVo.Views.AddOns
{
    public partial class DivisorLineTemplateCell : ViewCell
    {
        public DivisorLineTemplateCell()
        {
            // Loads the XAML-defined layout into this cell.
            InitializeComponent();
        }
    }
}
