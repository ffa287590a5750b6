/*
 * Builds a Xamarin.Forms page whose content comes from its companion XAML, loaded through
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace JalreVo.Views.AddOnAttachmentPages
{
    public partial class AddTextPage : ContentPage
    {
        public AddTextPage()
        {
            InitializeComponent();
        }
    }
}
