/*
 * A list cell whose visual layout is loaded from its paired XAML markup.
 */
using Xamarin.Forms;

namespace JalreVo.Views.AgreementDetails
{
    public partial class AgreementDetailIdeaViewCell : ViewCell
    {
        public AgreementDetailIdeaViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only defers to the base behaviour when the bound item changes.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
    }
}
