/*
 * Lets the user pick one member from a list that the previous page passes in, and returns that
 * member when navigating back. OnNavigatedTo fills Data and DataCopy from the "MemberList"
 * parameter. The toolbar command re-sorts Data by name or by organization after a choice in an
 * action sheet. OnSaveMemberCommand goes back with the chosen member under the "Member" key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Xamarin.Essentials;

namespace JalreVo.ViewModels
{
    public class SelectMemberPageViewModel : BaseListViewModel<Member>, INavigatedAware
    {
        #region Properties
        private UserAgreementDetailsGetResponse _agreementDetail;
        public UserAgreementDetailsGetResponse AgreementDetail
        {
            get => _agreementDetail;
            set
            {
                if (Equals(_agreementDetail, value))
                    return;
                _agreementDetail = value;
                RaisePropertyChanged(nameof(AgreementDetail));
            }
        }

        private DelegateCommand _toolbarLocalItemCommand;
        public DelegateCommand ToolbarLocalItemCommand
        {
            get => _toolbarLocalItemCommand;
            set
            {
                if (Equals(_toolbarLocalItemCommand, value))
                    return;
                _toolbarLocalItemCommand = value;
                RaisePropertyChanged(nameof(ToolbarLocalItemCommand));
            }
        }

        private DelegateCommand<Member> _onSaveMemberCommand;
        public DelegateCommand<Member> OnSaveMemberCommand
        {
            get => _onSaveMemberCommand;
            set
            {
                if (Equals(OnSaveMemberCommand, value))
                    return;
                _onSaveMemberCommand = value;
                RaisePropertyChanged(nameof(OnSaveMemberCommand));
            }
        }

        #endregion

        #region Constructors
        public SelectMemberPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            ToolbarLocalItemCommand = new DelegateCommand(OnToolBarItemSelected);

            // The parameter is the member the view passes when it executes the command.
            OnSaveMemberCommand = new DelegateCommand<Member>(async (param) => { await RunSafe(SaveMember(param)); });
        }
        #endregion

        #region Methods
        async Task SaveMember(Member member)
        {
            // The calling page receives the selection under the "Member" navigation parameter when
            // it becomes active again.
            await NavigationService.GoBackAsync(new NavigationParameters()
            {
                {"Member", member}
            });
        }
        /// <summary>
        /// The action sheet returns the text of the tapped button. A null result is ignored. The
        /// cancel text matches neither sort option, so choosing it changes nothing.
        /// </summary>
        private async void OnToolBarItemSelected()
        {
            var action = await PageDialogService.DisplayActionSheetAsync(null,
                            AppResources.CancelAlertTitle, null, AppResources.PeopleListSortByName,
                            AppResources.PeopleListSortByOrganization);

            switch (action)
            {
                case null:
                    break;
                default:
                    if (action.Equals(AppResources.PeopleListSortByName))
                    {
                        // Sorting builds a new collection instead of reordering in place, so Data
                        // raises a change notification while DataCopy keeps the order it was
                        // given. OrderBy is stable, so members with equal names keep their
                        // relative order.
                        Data = new
                            ObservableCollection<Member>(Data?.OrderBy(temp => temp.Fullname));
                    }
                    else if (action.Equals(AppResources.PeopleListSortByOrganization))
                    {
                        Data = new
                            ObservableCollection<Member>(Data?.OrderBy(temp => temp.Organization));
                    }
                    break;
            }
        }

        #endregion

        #region ViewLifeCycle
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("MemberList"))
            {
                // Data and DataCopy are built as two separate collections from the same list, so
                // later sorting of Data does not reorder DataCopy.
                List<Member> MemberList = parameters["MemberList"] as List<Member>;
                Data = new ObservableCollection<Member>(MemberList);
                DataCopy = new ObservableCollection<Member>(MemberList);
                // An empty member list sets HasNoData to true.
                HasNoData = Data == null || Data.Count == 0;
            }
        }
    }
    #endregion
}
