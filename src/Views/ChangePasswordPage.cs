/*
 * Shows a page built from its markup with no navigation bar, and keeps the back button from
 * leaving it.
 */
namespace JalreVo.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class ChangePasswordPage : global::Xamarin.Forms.ContentPage {
        
        public ChangePasswordPage() {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
        
        protected override bool OnBackButtonPressed() {
            // Returning true marks the back press as handled, so Xamarin.Forms does not pop this
            // page.
            return true;
        }
    }
}
