using System;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Plugin.VersionTracking.Abstractions;
using JalreVo.Services;
using Version = JalreVo.Models.Requests.Version;

namespace JalreVo.ViewModels
{
    public class AboutUsPageViewModel : BaseViewModel
    {
        #region Properties

        DelegateCommand _onPopupCommand;
        public DelegateCommand OnPopupCommand
        {
            get => _onPopupCommand;
            set
            {
                if (Equals(_onPopupCommand, value))
                    return;
                _onPopupCommand = value;
                RaisePropertyChanged(nameof(OnPopupCommand));
            }
        }

        private IVersionTracking _versionTracking;

        public string CompanyCopyright
        {
            get => AppResources.Copyright + Environment.NewLine;
        }

        /// <summary>
        /// Prefixes the tracked version with "v", so a current version of 1.2 displays as "v1.2".
        /// If the constructor received a null versionTracking, this getter throws.
        /// </summary>
        public string CurrentVersion => "v" + _versionTracking.CurrentVersion;
        #endregion

        #region Constructors
        public AboutUsPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IVersionTracking versionTracking, IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            _versionTracking = versionTracking;

            Analytics.TrackEvent("User Navigated to About us Page");

            OnPopupCommand = new DelegateCommand(async () => { await NavigationService.NavigateAsync("AddIdeaPopupPage"); });
        }
        #endregion
    }
}
