/*
 * Defines a Xamarin.Forms list cell whose content comes entirely from its compiled XAML; the code
 * adds no behaviour of its own.
 */
using Newtonsoft.Json;

using Microcharts;
using SkiaSharp;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using JalreVo.Helpers;
using Plugin.Settings.Abstractions;

using JalreVo.Models.ResponseModels;

namespace JalreVo.Views.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailTogglePickerViewCell : ViewCell
    {
        public AgreementDetailTogglePickerViewCell()
        {
            // Builds the XAML-declared view, so named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
