/*
 * Supplies the first-run tour: seven steps with their images in a fixed order, and a skip command
 * that ends the tour. Skipping clears the first-time flag and then routes by whether a token is
 * stored, to login when it is empty and to the signed-in master-detail page otherwise.
 */
using System;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    public class QuickTourPageViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Set once in the constructor; the page's checks depend on the Step values rather than on
        /// positions.
        /// </summary>
        private ObservableCollection<QuickTourItem> items;
        /// <summary>
        /// The tour's steps in the order they are shown. The page shows the finish buttons on the
        /// Finish step and colours the Step2 page white.
        /// </summary>
        public ObservableCollection<QuickTourItem> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Bound to both the skip button and the finish buttons, since OnSkip is the only way out
        /// of the tour.
        /// </summary>
        public DelegateCommand OnSkipCommand { get; set; }

        #endregion

        public QuickTourPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            // Images are named by file, each matching its step; Welcome comes first and Finish
            // last, which is where the page shows the finish buttons.
            Items = new ObservableCollection<QuickTourItem>
            {
                new QuickTourItem { Step = QuickTourStep.Welcome, ImageUri = "quicktour_welcome.png" },
                new QuickTourItem { Step = QuickTourStep.Step1, ImageUri = "quicktour_step1.png" },
                new QuickTourItem { Step = QuickTourStep.Step2, ImageUri = "quicktour_step2.png" },
                new QuickTourItem { Step = QuickTourStep.Step3, ImageUri = "quicktour_step3.png" },
                new QuickTourItem { Step = QuickTourStep.Step4, ImageUri = "quicktour_step4.png" },
                new QuickTourItem { Step = QuickTourStep.Step5, ImageUri = "quicktour_step5.png" },
                new QuickTourItem { Step = QuickTourStep.Finish, ImageUri = "quicktour_finish.png" },
            };
            OnSkipCommand = new DelegateCommand(OnSkip);
        }

        /// <summary>
        /// Ends the tour for good: later launches start at login, or at home once signed in.
        /// </summary>
        private async void OnSkip()
        {
            // Cleared before routing, so the tour is not shown again whichever page opens next.
            Settings.IsFirstTime = false;
            // A null or empty token counts as signed out, which matches the empty string that the
            // menu's sign-out writes.
            if (string.IsNullOrEmpty(Settings.UserAuthToken))
            {
                await NavigationService.NavigateAsync(new Uri(NavigationConstants.Login, UriKind.Relative));
            }
            else
            {
                await NavigationService.NavigateAsync(new Uri(NavigationConstants.MasterDetail, UriKind.Relative));
            }
        }
    }
}
