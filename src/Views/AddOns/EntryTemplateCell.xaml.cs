/*
 * A Xamarin.Forms list cell whose content is built from paired XAML.
 */
namespace JalreVo.Views.AddOns
{
    using Xamarin.Forms;

    public partial class EntryTemplateCell : ViewCell
    {
        public EntryTemplateCell()
        {
            // Builds the XAML-defined view; skipping this leaves the cell empty.
            InitializeComponent();
        }
    }
}
