/*
 * Lets the user edit a member's list of responsibility descriptions and save it to the server.
 * OnNavigatedTo receives a Member and copies its description strings into Responsibilities, which
 * the add and delete commands then change. OnDoneCommand rejects blank entries and then runs
 * OnSaveUserResponsibilities, which calls SaveResponsibilities through RunSafe. On success the
 * descriptions are written back onto Member, and the page navigates back with that Member as a
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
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
    public class AddResponsabilityPageViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// The editable list behind the page. It starts empty and is filled only by OnNavigatedTo.
        /// Its order is the order of the descriptions posted on save.
        /// </summary>
        private ObservableCollection<Responsibility> _responsibilities = new ObservableCollection<Responsibility>();
        public ObservableCollection<Responsibility> Responsibilities
        {
            get => _responsibilities;
            set => SetProperty(ref _responsibilities, value);
        }

        private string _responsibility;
        public string Responsibility
        {
            get => _responsibility;
            set => SetProperty(ref _responsibility, value);
        }

        /// <summary>
        /// Comes from the "Member" navigation parameter. SaveResponsibilities reads its
        /// UserAgreementId and overwrites its Responsibilities, so it must be set before saving. If
        /// it is null, the request build throws inside the try and only the error alert is shown.
        /// </summary>
        private Member _member;
        public Member Member
        {
            get => _member;
            set => SetProperty(ref _member, value);
        }

        private DelegateCommand _onDoneCommand;
        public DelegateCommand OnDoneCommand
        {
            get => _onDoneCommand;
            set => SetProperty(ref _onDoneCommand, value);
        }

        private DelegateCommand _onCancelCommand;
        public DelegateCommand OnCancelCommand
        {
            get => _onCancelCommand;
            set => SetProperty(ref _onCancelCommand, value);
        }

        private DelegateCommand _onAddCommand;
        public DelegateCommand OnAddCommand
        {
            get => _onAddCommand;
            set => SetProperty(ref _onAddCommand, value);
        }

        private DelegateCommand<Responsibility> _onDeleteCommand;
        public DelegateCommand<Responsibility> OnDeleteCommand
        {
            get => _onDeleteCommand;
            set => SetProperty(ref _onDeleteCommand, value);
        }

        private DelegateCommand _onSaveUserResponsibilities;
        public DelegateCommand OnSaveUserResponsibilities
        {
            get => _onSaveUserResponsibilities;
            set => SetProperty(ref _onSaveUserResponsibilities, value);
        }

        public AddResponsabilityPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Add Responsibilities Page");

            OnDoneCommand = new DelegateCommand(async () =>
            {
                // Blank entries, such as ones added with OnAddCommand and left unfilled, block
                // saving. An empty list is saved as well, so removing every responsibility is
                // sent to the server.
                if (Responsibilities.Any(temp => string.IsNullOrEmpty(temp.Description)))
                {
                    await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.EmptyResponsabilityError, AppResources.OkAlertButton);

                    return;
                }

                // A DelegateCommand built without a predicate can always execute. Execute does not
                // await the async save, so this lambda finishes before the post completes.
                if (OnSaveUserResponsibilities.CanExecute())
                {
                    OnSaveUserResponsibilities.Execute();
                }
            });

            OnCancelCommand = new DelegateCommand(async () =>
            {
                // Leaving is a choice the user must confirm. Going back here passes no parameters,
                // so nothing edited on this page is handed to the previous page.
                var response = await PageDialogService.DisplayAlertAsync(AppResources.CancelAlertTitle, AppResources.ResponsabilitiesCancel, AppResources.AcceptAlertButton, AppResources.CancelAlertButton);

                if (response)
                {
                    await NavigationService.GoBackAsync();
                }
            });

            OnAddCommand = new DelegateCommand(() =>
            {
                // New rows start with an empty description. OnDoneCommand refuses to save until
                // each one is filled in or deleted.
                Responsibilities.Add(new Responsibility
                {
                    Description = ""
                });
            });

            OnDeleteCommand = new DelegateCommand<Responsibility>((responsibility) =>
            {
                // Removes the first matching item. A Responsibility that is not in the list leaves
                // it unchanged.
                Responsibilities.Remove(responsibility);
            });

            OnSaveUserResponsibilities = new DelegateCommand(async () => await RunSafe(SaveResponsibilities()));
        }

        /// <summary>
        /// Ends in one of three ways. On success it toasts and goes back with the updated Member.
        /// On a non-success status it alerts and goes back with no parameters. On an exception it
        /// logs the error, alerts and stays on the page, so the user keeps the edits and can retry.
        /// </summary>
        private async Task SaveResponsibilities()
        {
            try
            {
                var responsabilitiesPostRequests = new UserResponsibilitiesPostRequest();

                responsabilitiesPostRequests.UserAgreementId = Member.UserAgreementId;
                // Sends only the description strings, in list order. For example, rows "A" and "B"
                // become the list ["A", "B"]. ToList makes a separate list, which is also the one
                // later assigned to Member.
                responsabilitiesPostRequests.Responsibilities = Responsibilities.Select(temp => temp.Description).ToList();

                var userResponsabilitiesPostResponse = await _apiManager.PostMemberResponsabilities(responsabilitiesPostRequests);

                var response = await userResponsabilitiesPostResponse.Content.ReadAsStringAsync();

                if (userResponsabilitiesPostResponse.IsSuccessStatusCode)
                {
                    AcrPageDialog.Toast(AppResources.ResponsabilitiesUpdated, TimeSpan.FromSeconds(3));

                    // Updates the object that arrived through navigation. The server's reply body
                    // is not parsed, so the page keeps the descriptions it sent.
                    Member.Responsibilities = responsabilitiesPostRequests.Responsibilities;

                    var navigationParams = new NavigationParameters();
                    // Uses the same key that OnNavigatedTo reads, so the page receiving it can
                    // pick up the updated Member in the same way.
                    navigationParams.Add("Member", Member);

                    await NavigationService.GoBackAsync(navigationParams);

                    return;
                }

                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.ResponsabilitiesUpdateError, AppResources.OkAlertButton);

                await NavigationService.GoBackAsync();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);

                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.ResponsabilitiesUpdateError, AppResources.OkAlertButton);
            }
        }

        #region -- INavigatedAware implementation --

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without the key, Member stays null and the list stays empty.
            if (parameters.ContainsKey("Member"))
            {
                Member = parameters["Member"] as Member;

                // The list is not cleared first. A second navigation to this page carrying
                // "Member" appends its descriptions after the rows already shown. The loop needs a
                // non-null Member with a non-null Responsibilities list.
                foreach (var responsabilityDescription in Member.Responsibilities)
                {
                    Responsibilities.Add(new Responsibility
                    {
                        Description = responsabilityDescription
                    });
                }
            }
        }

        #endregion
    }
}
