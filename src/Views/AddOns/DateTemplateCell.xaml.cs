/*
 * ViewCell code-behind; its XAML compiles at build time, and the constructor instantiates that
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateTemplateCell : ViewCell
    {
        public DateTemplateCell()
        {
            InitializeComponent();
        }
    }
}
