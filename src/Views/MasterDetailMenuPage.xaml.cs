/*
 * Turns off the swipe gesture that opens the menu while a signature event reports active, and
 * turns it back on when the event reports inactive.
 */
using System;
using Prism.Events;
using Xamarin.Forms;
using JalreVo.Helpers.Events;
using JalreVo.Models.Menu;

namespace JalreVo.Views
{
    public partial class MasterDetailMenuPage : MasterDetailPage
    {
        public MasterDetailMenuPage(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            eventAggregator.GetEvent<SignatureEvent>().Subscribe(OnSignature);
        }

        /// <summary>
        /// Example: the event publishes true, so IsGestureEnabled becomes false.
        /// </summary>
        private void OnSignature(bool active) => IsGestureEnabled = !active;
    }
}
