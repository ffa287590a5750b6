/*
 * A Xamarin.Forms page whose content comes from its XAML markup.
 */
namespace JalreVo.Views {
    using Xamarin.Forms;
    
    
    public partial class SelectMemberPage : global::Xamarin.Forms.ContentPage {
        
        public SelectMemberPage() {
            // Builds the XAML-declared elements; without this call the page stays empty.
            this.InitializeComponent();
        }
    }
}
