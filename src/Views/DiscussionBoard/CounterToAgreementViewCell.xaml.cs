/*
 * Code-behind for a Xamarin.Forms list cell whose content is built from its paired XAML at
 * construction.
 */
using Xamarin.Forms;

namespace JalreVo.Views.DiscussionBoard
{
    public partial class CounterToAgreementViewCell : ViewCell
    {
        public CounterToAgreementViewCell()
        {
            InitializeComponent();
        }
    }
}
