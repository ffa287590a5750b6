/*
 * Code-behind for a Xamarin.Forms ViewCell whose visual content is declared in XAML.
 */
using Xamarin.Forms;

namespace JalreVo.Views.AddOns
{
    public partial class IdeaManagerTemplateCell : ViewCell
    {
        public IdeaManagerTemplateCell()
        {
            // Without this call the XAML-declared content is never built.
            InitializeComponent();
        }
    }
}
