/*
 * Xamarin.Forms list cell whose layout comes from its paired XAML markup.
 */
namespace JalreVo.Views.AddOns {
    
    public partial class AddLocationTemplateCell : Xamarin.Forms.ViewCell {
        
        public AddLocationTemplateCell() {
            // Builds the XAML-defined child views; skipping it leaves the cell empty.
            this.InitializeComponent();
        }
    }
}
