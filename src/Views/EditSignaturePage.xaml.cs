using System;
using Prism.Events;
using Xamarin.Forms;
using JalreVo.Helpers.Events;
using JalreVo.ViewModels;

namespace JalreVo.Views
{
    /// <summary>
    /// The signature pad: Save hands the drawn signature as PNG bytes to the view model, which
    /// uploads it. While the page shows, the side menu's swipe stays off (SignatureEvent), so a
    /// stroke from the edge draws instead of opening the menu.
    /// </summary>
    public partial class EditSignaturePage : ContentPage
    {
        private readonly IEventAggregator _eventAggregator;

        public EditSignaturePage(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            _eventAggregator = eventAggregator;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _eventAggregator.GetEvent<SignatureEvent>().Publish(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _eventAggregator.GetEvent<SignatureEvent>().Publish(false);
        }

        private void OnSaveClicked(object sender, EventArgs e)
        {
            // An empty pad has nothing to send.
            if (!signaturePad.IsBlank)
            {
                ((EditSignaturePadPageViewModel)BindingContext).OnSaveSignatureCommand.Execute(signaturePad.ToPng());
            }
        }
    }
}
