/*
 * A list view cell whose layout is loaded from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    public partial class SwitchTemplateCell : ViewCell
    {
        public SwitchTemplateCell()
        {
            InitializeComponent();
        }
    }
}
