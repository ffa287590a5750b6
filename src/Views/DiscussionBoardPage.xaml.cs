/*
 * Loads the page's layout from XAML, which the XamlCompilation attribute compiles ahead of time;
 * nothing else.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiscussionBoardPage : ContentPage
    {
        public DiscussionBoardPage()
        {
            InitializeComponent();
        }
    }
}
