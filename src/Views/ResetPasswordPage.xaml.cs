using Xamarin.Forms;

namespace JalreVo.Views
{
    /// <summary>
    /// Opened at the root from a reset link; the content view binds to this page's view model.
    /// </summary>
    public partial class ResetPasswordPage : ContentPage
    {
        public ResetPasswordPage()
        {
            InitializeComponent();
        }
    }
}
