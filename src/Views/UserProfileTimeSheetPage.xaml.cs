/*
 * Xamarin.Forms content page whose layout comes from XAML compiled at build time; the class adds
 * no behavior of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.ViewModels;
using JalreVo.Services;
using Xamarin.Forms;
using JalreVo.ViewModels.Base;
using JalreVo.Constants;
using JalreVo.Models;
using JalreVo.Extensions;
using Acr.UserDialogs;
using Microcharts;
using SkiaSharp;

namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfileTimeSheetPage : ContentPage
    {
        public UserProfileTimeSheetPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call, so any
            // added constructor code must follow it.
            InitializeComponent();
        }
    }
}
