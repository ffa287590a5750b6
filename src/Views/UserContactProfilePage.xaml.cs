using Xamarin.Forms;

namespace JalreVo.Views
{
    /// <summary>
    /// View user contact profile.
    /// </summary>
    public partial class UserContactProfilePage : ContentPage
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        public UserContactProfilePage()
        {
            // Builds the XAML layout; bindings show nothing until BindingContext is set.
            InitializeComponent();
        }
    }
}
