/*
 * Xamarin.Forms list cell whose layout comes from its paired XAML, compiled at build time.
 */
using JalreVo.Helpers.Behaviors;
using Prism.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddPicturePreviewTemplateCell : ViewCell
	{
		public AddPicturePreviewTemplateCell ()
		{
			// Builds the XAML-declared views; named elements stay null until this runs.
			InitializeComponent ();
		}
	
	}
}
