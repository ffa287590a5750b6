/*
 * A list cell whose flow list sets its own height whenever its items source changes, reserving 130
 * units for every two items.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailSpitballParticipationRights : ViewCell
    {
        public AgreementDetailSpitballParticipationRights()
        {
            InitializeComponent();
        }

        public void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the items source triggers resizing; other property changes are
            // ignored.
            if (e.PropertyName == DLToolkit.Forms.Controls.FlowListView.FlowItemsSourceProperty.PropertyName)
            {
                if (list.FlowItemsSource == null)
                    return;

                if (list.FlowItemsSource.Count % 2 == 0)
                {
                    list.HeightRequest = ((list.FlowItemsSource.Count / 2) * 130);
                    return;
                }

                // An odd count rounds up to one more row, so 5 items give (5/2)+1 = 3 rows, or
                // 390.
                list.HeightRequest = ((list.FlowItemsSource.Count / 2) + 1) * 130;
            }
        }
    }
}
