/*
 * Xamarin.Forms list cell built entirely from its XAML markup.
 */
namespace JalreVo.Views.AgreementDetails
{
    public partial class AddPictureViewCell : global::Xamarin.Forms.ViewCell
    {
        public AddPictureViewCell()
        {
            InitializeComponent();
        }
    }
}
