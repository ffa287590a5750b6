using Xamarin.Forms;

namespace JalreVo.Views
{
    /// <summary>
    /// The profile form; its layout is built in code by InitializeComponent (EditProfilePage.xaml.cs),
    /// which sets these fields.
    /// </summary>
    public partial class EditProfilePage : ContentPage
    {
        private Controls.CustomPicker countryPicker;
        private Controls.CustomPicker statePicker;
        private FFImageLoading.Forms.CachedImage image;

        public EditProfilePage()
        {
            InitializeComponent();
        }
    }
}
