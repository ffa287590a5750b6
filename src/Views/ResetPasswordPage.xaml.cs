using Xamarin.Forms;

namespace JalreVo.Views
{
    /// <summary>
    /// Opened at the root from a reset link, or over home after a social sign-in, when it shows the
    /// set-password view instead; the content views bind to this page's view model.
    /// </summary>
    public partial class ResetPasswordPage : ContentPage
    {
        public ResetPasswordPage()
        {
            InitializeComponent();
        }
    }
}
