/*
 * Keeps a carousel of addons and a step bar in step both ways, and gives the details button the
 * parent's membership command. Moving the carousel selects the current addon's step on the bar,
 * and selecting a step moves the carousel to that step minus one.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.Views.Membership
{
    public partial class SecondarySubscriptionViewCell : JalreVo.Controls.SubscriptionViewCell
    {
        public SecondarySubscriptionViewCell()
        {
            InitializeComponent();

            secondaryCarouselAddons.CurrentItemChanged += (sender, args) =>
            {
                if (args.CurrentItem is SubscriptionAddon addon)
                {
                    // A bar with no steps is left untouched.
                    if (secondaryStepBar.Steps > 0)
                        secondaryStepBar.StepSelected = addon.Step;
                }
            };

            secondaryStepBar.OnStepSelected += (sender, args) =>
            {
                var index = (int) args;
                // Steps count from one and carousel positions from zero, so step 3 shows position
                // 2.
                secondaryCarouselAddons.Position = --index;
            };
        }

        protected override void OnParentSet()
        {
            // The command is set only when the parent's binding context is an IMembership;
            // otherwise the button keeps its current command.
            if (Parent?.BindingContext is IMembership model)
            {
                detailsButton.Command = model.OnMembershipDetails;
            }

            base.OnParentSet();
        }
    }
}
