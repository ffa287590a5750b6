/*
 * A Xamarin.Forms page whose constructor does nothing but build the content declared in its XAML.
 */
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOnAttachmentPages
{
    public partial class BriefCasePage : ContentPage
    {
        public BriefCasePage()
        {
            InitializeComponent();
        }
    }
}
