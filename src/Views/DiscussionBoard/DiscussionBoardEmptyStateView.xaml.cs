/*
 * Xamarin.Forms content view whose code-behind only loads its XAML-defined layout on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.DiscussionBoard {
    public partial class DiscussionBoardEmptyStateView : ContentView {
        public DiscussionBoardEmptyStateView() {
            InitializeComponent();
        }
    }
}
