/*
 * Backs a page that offers two ways to add a member to an agreement it receives through
 * navigation. OnNavigatedTo stores the incoming AgreementGetResponse in Agreement. Each of the two
 * commands forwards that same object under the "Agreement" key while replacing this page with
 * either CreateMemberPage or LoadContactPage. Both commands share the base class IsBusy flag as
 * their guard against starting a second navigation.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Net.Http;
using Xamarin.Forms;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    public class AddMemberPageViewModel : BaseViewModel, INavigatedAware
    {
        private AgreementGetResponse _agreement;
        public AgreementGetResponse Agreement
        {
            get => _agreement;
            set
            {
                if (Equals(_agreement, value))
                    return;
                _agreement = value;
                RaisePropertyChanged(nameof(Agreement));
            }
        }

        private DelegateCommand _onCreateMemberCommand;
        public DelegateCommand OnCreateMemberCommand
        {
            get => _onCreateMemberCommand;
            set
            {
                if (Equals(_onCreateMemberCommand, value))
                    return;
                _onCreateMemberCommand = value;
                RaisePropertyChanged(nameof(OnCreateMemberCommand));
            }
        }

        private DelegateCommand _onLoadContactMemberCommand;
        public DelegateCommand OnLoadContactMemberCommand
        {
            get => _onLoadContactMemberCommand;
            set
            {
                if (Equals(_onLoadContactMemberCommand, value))
                    return;
                _onLoadContactMemberCommand = value;
                RaisePropertyChanged(nameof(OnLoadContactMemberCommand));
            }
        }
        /// <summary>
        /// The injected page dialog service is not handed on; the base receives null as its fourth
        /// argument.
        /// </summary>
        public AddMemberPageViewModel(INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService) : base(navigationService, apiManager, userDialogs, null)
        {
            // Recorded each time this view model is constructed for the page.
            Analytics.TrackEvent("User Navigated to Add Member to Agreement Page");
            OnCreateMemberCommand = new DelegateCommand(async () => 
            { 
                // Ignores the tap while IsBusy is set by either command.
                if (IsBusy)
                    return;

                // The flag change is queued onto the UI thread rather than set on the thread
                // running the command.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });

                var parameters = new NavigationParameters();

                // Passes on the agreement stored by OnNavigatedTo, which stays null if none
                // arrived.
                parameters.Add("Agreement", Agreement);
                // The "../" prefix makes Prism remove this page before pushing CreateMemberPage,
                // so going back from there skips this page.
                await NavigationService.NavigateAsync("../CreateMemberPage", parameters);

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            });

            OnLoadContactMemberCommand = new DelegateCommand(async () => 
            {
                if (IsBusy)
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });

                var parameters = new NavigationParameters();
                parameters.Add("Agreement", Agreement);

                // Same relative navigation as the other command, targeting LoadContactPage with
                // the same parameter.
                await NavigationService.NavigateAsync("../LoadContactPage", parameters);

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Agreement is replaced only when the key is present; an object of another type under
            // the key becomes null through the as cast.
            if (parameters.ContainsKey("Agreement"))
            {
                var agreement = parameters["Agreement"] as AgreementGetResponse;
                Agreement = agreement;
            }
        }
    }
}
