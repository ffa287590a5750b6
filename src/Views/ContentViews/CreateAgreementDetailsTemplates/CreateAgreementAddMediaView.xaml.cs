/*
 * Code-behind for a Xamarin.Forms content view whose layout is declared in XAML, which is compiled
 * at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.ViewModels;

namespace JalreVo.Views.ContentViews.CreateAgreementDetailsTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateAgreementAddMediaView : ContentView
    {
        public CreateAgreementAddMediaView ()
		{
			// Creates the controls declared in XAML, so they don't exist until this call returns.
			InitializeComponent ();
		}
	}
}
