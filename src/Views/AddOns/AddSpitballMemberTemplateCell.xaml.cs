/*
 * A Xamarin.Forms list cell whose layout is built from its XAML.
 */
namespace JalreVo.Views.AddOns {
    
    
    public partial class AddSpitballMemberTemplateCell : global::Xamarin.Forms.ViewCell {
        
        public AddSpitballMemberTemplateCell() {
            // Without this call, the XAML-declared views never load.
            this.InitializeComponent();
        }
    }
}
