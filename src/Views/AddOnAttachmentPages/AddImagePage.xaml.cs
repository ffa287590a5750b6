/*
 * Xamarin.Forms page whose constructor only loads the layout declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOnAttachmentPages
{
    public partial class AddImagePage : ContentPage
    {
        public AddImagePage()
        {
            InitializeComponent();
        }
    }
}
