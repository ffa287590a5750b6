/*
 * Code-behind for a content view whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Helpers;

namespace JalreVo.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserProfile : ContentView
    {
        /// <summary>
        /// Builds the elements declared in XAML; without this call the view stays empty.
        /// </summary>
        public EditUserProfile() => InitializeComponent();
    }
}
