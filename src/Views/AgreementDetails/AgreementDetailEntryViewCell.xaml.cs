/*
 * Code-behind for a ViewCell whose layout is defined in XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails {
    public partial class AgreementDetailEntryViewCell : global::Xamarin.Forms.ViewCell {
        public AgreementDetailEntryViewCell () {
            // Loads the XAML layout so the cell's views exist once constructed.
            this.InitializeComponent ();
        }
    }
}
