using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.DiscussionBoard {
    [XamlFilePath("Views/DiscussionBoard/DiscussionBoardEmptyStateView.xaml")]
    public partial class DiscussionBoardEmptyStateView : ContentView {
        public DiscussionBoardEmptyStateView() {
            // Builds the lock icon and message declared in the paired XAML.
            InitializeComponent();
        }
    }
}
