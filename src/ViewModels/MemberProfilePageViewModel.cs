/*
 * Shows one member of an agreement. OnNavigatedTo takes Agreement, AgreementDetails and Member
 * from the navigation parameters, copies the member's responsibility strings into a bindable
 * collection, and sizes two grid lists from item counts. The three commands only navigate: editing
 * pushes AddResponsibilityPage with the member, while Done and Cancel both go back.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    public class MemberProfilePageViewModel : PersonBaseViewModel, INavigatedAware
    {
        #region -- Private Fields --
        AgreementGetResponse agreement;
        UserAgreementDetailsGetResponse agreementDetails;
        Member member;
        /// <summary>
        /// The collection is created once and then cleared and refilled in OnNavigatedTo, so the
        /// bound view keeps the same collection instance.
        /// </summary>
        ObservableCollection<Responsibility> responsibilities = new ObservableCollection<Responsibility>();
        int activeBondsListHeight;
        int responsibilityListHeight;
        ICommand onDoneCommand;
        ICommand onCancelCommand;
        ICommand onEditCommand;
        /// <summary>
        /// Holds the injected dialog service, because the constructor passes null to the base class
        /// in its place.
        /// </summary>
        IPageDialogService pageDialogService;
        #endregion

        #region -- Public Properties --
        public AgreementGetResponse Agreement
        {
            get => agreement;
            set
            {
                if (Equals(agreement, value))
                    return;

                agreement = value;
                RaisePropertyChanged(nameof(Agreement));
            }
        }

        public UserAgreementDetailsGetResponse AgreementDetails
        {
            get => agreementDetails;
            set
            {
                if (Equals(agreementDetails, value))
                    return;

                agreementDetails = value;
                RaisePropertyChanged(nameof(AgreementDetails));
            }
        }

        public Member Member
        {
            get => member;
            set
            {
                if (Equals(member, value))
                    return;

                member = value;
                RaisePropertyChanged(nameof(Member));
            }
        }

        public ObservableCollection<Responsibility> Responsibilities
        {
            get => responsibilities;
            set
            {
                if (Equals(Responsibilities, value))
                    return;

                responsibilities = value;
                RaisePropertyChanged(nameof(Responsibilities));
            }
        }

        public int ActiveBondsListHeight
        {
            get => activeBondsListHeight;
            set
            {
                if (activeBondsListHeight == value)
                    return;

                activeBondsListHeight = value;
                RaisePropertyChanged(nameof(ActiveBondsListHeight));
            }
        }

        public int ResponsibilityListHeight
        {
            get => responsibilityListHeight;
            set
            {
                if (responsibilityListHeight == value)
                    return;

                responsibilityListHeight = value;
                RaisePropertyChanged(nameof(ResponsibilityListHeight));
            }
        }

        public ICommand OnDoneCommand
        {
            get => onDoneCommand;
            set
            {
                if (Equals(onDoneCommand, value))
                    return;

                onDoneCommand = value;
                RaisePropertyChanged(nameof(OnDoneCommand));
            }
        }

        public ICommand OnCancelCommand
        {
            get => onCancelCommand;
            set
            {
                if (Equals(onCancelCommand, value))
                    return;

                onCancelCommand = value;
                RaisePropertyChanged(nameof(OnCancelCommand));
            }
        }

        public ICommand OnEditCommand
        {
            get => onEditCommand;
            set
            {
                if (Equals(onEditCommand, value))
                    return;

                onEditCommand = value;
                RaisePropertyChanged(nameof(OnEditCommand));
            }
        }

        /// <summary>
        /// Bindable access to the dialog service the constructor received; setting an equal value
        /// raises no notification.
        /// </summary>
        public IPageDialogService _pageDialogService
        {
            get => pageDialogService;
            set
            {
                if (Equals(pageDialogService, value))
                    return;

                pageDialogService = value;
                RaisePropertyChanged(nameof(_pageDialogService));
            }
        }
        #endregion

        #region -- Constructor --
        public MemberProfilePageViewModel(
            INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService) : base(navigationService, apiManager, userDialogs, null)
        {
            // Track a user navigation in App Center Analytics
            Analytics.TrackEvent("User Navigated to Agreement Member Profile Page");

            // The base class receives null for its dialog service, so the injected service is kept
            // in this view model's own property instead.
            _pageDialogService = pageDialogService;

            OnEditCommand = new DelegateCommand(async () =>
            {
                var param = new NavigationParameters
                {
                    { "Member", Member }
                };
                // Only the member is passed, not the agreement objects.
                await NavigationService.NavigateAsync("AddResponsibilityPage", param);
            });
            // Done and Cancel behave the same: neither one saves anything, and both only pop the
            // page.
            OnDoneCommand = new DelegateCommand(async () =>
            {
                await NavigationService.GoBackAsync();
            });
            OnCancelCommand = new DelegateCommand(async () =>
            {
                await NavigationService.GoBackAsync();
            });
        }
        #endregion

        #region -- Overrides --
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Each parameter is applied only when the as cast gives a non-null value. A null value or
        /// one of another type leaves the current property unchanged.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var agreement = parameters["Agreement"] as AgreementGetResponse;
            var agreementDetails = parameters["AgreementDetails"] as UserAgreementDetailsGetResponse;
            var member = parameters["Member"] as Member;

            if(!(agreement is null))
                Agreement = agreement;

            if(!(agreementDetails is null))
                AgreementDetails = agreementDetails;

            if (!(member is null))
            {
                Member = member;
                // Both list heights are computed only inside this check, so a member whose
                // Responsibilities is null keeps the heights from before.
                if (!(Member.Responsibilities is null))
                {
                    Responsibilities.Clear();
                    foreach (var responsibility in Member.Responsibilities)
                    {
                        // Each responsibility string is wrapped in a Responsibility, with the
                        // string as its Description.
                        Responsibilities.Add(new Responsibility { Description = responsibility });
                    }

                    // Items sit two per 72-unit row, so the height is the row count rounded up,
                    // times 72. For example, 3 bonds give (3 + 1) / 2 = 2 rows, or 144, and 4
                    // bonds also give 144. ActiveBonds must be non-null here.
                    if (Member.ActiveBonds.Count % 2 != 0)
                        ActiveBondsListHeight = ((Member.ActiveBonds.Count + 1) / 2) * 72;
                    else
                        ActiveBondsListHeight = (Member.ActiveBonds.Count / 2) * 72;

                    // Responsibilities use the same rounding: 5 entries give 3 rows, or 216, and
                    // an empty list gives 0.
                    if (Responsibilities.Count % 2 != 0)
                        ResponsibilityListHeight = ((Responsibilities.Count + 1) / 2) * 72;
                    else
                        ResponsibilityListHeight = (Responsibilities.Count / 2) * 72;
                }
            }
        }
        #endregion
    }
}
