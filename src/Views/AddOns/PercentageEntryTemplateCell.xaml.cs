/*
 * A Xamarin.Forms list cell whose layout is built from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PercentageEntryTemplateCell : ViewCell
	{
        public PercentageEntryTemplateCell ()
		{
			// Builds the XAML-declared child views, so it must run before they are touched.
			InitializeComponent();
        }
    }
}
