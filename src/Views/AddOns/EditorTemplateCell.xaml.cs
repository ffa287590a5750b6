/*
 * A Xamarin.Forms cell whose layout is defined in its XAML markup.
 */
using Xamarin.Forms;

namespace JalreVo.Views.AddOns {
    
    
    public partial class EditorTemplateCell : ViewCell {
        
        public EditorTemplateCell() {
            // Loads the XAML-declared views; without this call the cell stays empty.
            this.InitializeComponent();
        }
    }
}
