/*
 * A list view cell whose layout comes from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    public partial class IdeaTemplateCell : ViewCell
    {
        public IdeaTemplateCell()
        {
            // Builds the cell's elements from the markup.
            InitializeComponent();
        }
    }
}
