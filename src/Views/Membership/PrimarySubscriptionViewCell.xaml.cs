/*
 * Keeps the addon carousel and the step bar in step with each other in both directions, and points
 * the details button at the membership command from the parent's binding context.
 */
using JalreVo.Controls;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Xamarin.Forms;

namespace JalreVo.Views.Membership
{
    public partial class PrimarySubscriptionViewCell : SubscriptionViewCell
    {
        public PrimarySubscriptionViewCell()
        {
            InitializeComponent();
            primaryCarouselAddons.CurrentItemChanged += (sender, args) =>
            {
                if (args.CurrentItem is SubscriptionAddon addon)
                {
                    // Syncs only when the step bar has steps.
                    if (primaryStepBar.Steps > 0)
                        primaryStepBar.StepSelected = addon.Step;
                }
            };

            primaryStepBar.OnStepSelected += (sender, args) =>
            {
                var step = args;
                // Step numbers are treated as one-based and carousel positions as zero-based, so
                // step 3 selects position 2.
                primaryCarouselAddons.Position = --step;
            };
        }

        protected override void OnParentSet()
        {
            // If the parent's binding context is not an IMembership, the button keeps whatever
            // command it already had.
            if (Parent?.BindingContext is IMembership membershipViewModel)
            {
                detailsButton.Command = membershipViewModel.OnMembershipDetails;
            }

            base.OnParentSet();
        }
    }
}
