/*
 * Code-behind for a list cell whose layout comes entirely from its compiled XAML; the constructor
 * only builds that markup and adds no behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Grid;
using JalreVo.Services.GraphqlService;
using Microsoft.AppCenter.Analytics;
using JalreVo.Models;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddMemberTemplateCell : ViewCell
    {
        public AddMemberTemplateCell()
        {
            InitializeComponent();
        }
        
    }      
}
