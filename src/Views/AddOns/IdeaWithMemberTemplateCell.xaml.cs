/*
 * A list view cell whose layout is defined in compiled XAML and built when the cell is
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Models;
using JalreVo.ViewModels.AddOns;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IdeaWithMemberTemplateCell : ViewCell
    {
        public IdeaWithMemberTemplateCell()
        {
            // Without this call the cell's XAML-defined content is never created.
            InitializeComponent();
        }
    }
}
