/*
 * List cell whose visual layout is defined in XAML and loaded by its constructor.
 */
using Xamarin.Forms;

namespace JalreVo.Views.DiscussionBoard
{
    public partial class AgreementStatusChangedViewCell : ViewCell
    {
        public AgreementStatusChangedViewCell()
        {
            InitializeComponent();
        }
    }
}
