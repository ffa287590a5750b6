using Xamarin.Forms;

namespace JalreVo.Views
{
    /// <summary>
    /// Pick one of the offered questions and give its answer; the view model posts both.
    /// </summary>
    public partial class ChangeSecretQuestionPage : ContentPage
    {
        public ChangeSecretQuestionPage()
        {
            InitializeComponent();
        }
    }
}
