/*
 * Xamarin.Forms list cell whose layout comes from its paired XAML markup.
 */
namespace JalreVo.Views.AddOns
{
    public partial class SimpleTextTemplateCell : Xamarin.Forms.ViewCell
    {
        public SimpleTextTemplateCell()
        {
            // Builds the cell's content from XAML; without this call the cell stays empty.
            InitializeComponent();
        }
    }
}
