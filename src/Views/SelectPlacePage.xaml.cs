/*
 * Code-behind for a Xamarin.Forms page built entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Controls;
namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPlacePage : ContentPage
    {
        public SelectPlacePage()
        {
            // Builds the XAML content; named elements are null until this runs.
            InitializeComponent();
          
        }

    }
}
