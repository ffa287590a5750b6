namespace JalreVo.Views.AgreementDetails {
    
    
    public partial class AgreementDetailPercentageEntryViewCell : global::Xamarin.Forms.ViewCell {
        
        public AgreementDetailPercentageEntryViewCell() {
            this.InitializeComponent();
        }
    }
}
