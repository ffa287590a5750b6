/*
 * A list cell whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPictureTemplateCell : ViewCell
    {
        public AddPictureTemplateCell()
        {
            // Builds the views declared in XAML; without this call the cell stays empty.
            InitializeComponent();
        }
    }
}
