/*
 * Supplies a list cell whose layout comes from its paired XAML markup.
 */
namespace JalreVo.Views.AgreementDetails {
    using System.CodeDom.Compiler;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Xamarin.Forms.Xaml.Diagnostics;
    
    
    public partial class AgreementDetailPenaltyViewCell : Xamarin.Forms.ViewCell {
        
        public AgreementDetailPenaltyViewCell() {
            // Builds the XAML-declared child views, which do not exist until this runs.
            this.InitializeComponent();
        }
    }
}
