/*
 * Drives a two-step agreement form: the user enters a name, description and date range, confirms
 * them into a read-only summary, and then submits. UpdateAgreement copies the editable Field
 * values into ReadOnlyName and ReadOnlyDescription, then flips IsEdit through
 * OnEditAgreementCommand, whose behaviour depends on whether Next is empty. CreateAgreement
 * validates again and picks the request. It sends a POST through SaveAgreement when no
 * AgreementDetails arrived by navigation, or a PUT through PutAgreement for Agreement when they
 * did. StartDate and EndDate live inside the AgreementPostRequest instance, and both API paths
 * share IsBusy as a re-entry guard.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    public class CreateAgreementPageViewModel : BaseViewModel, INavigatedAware

    {
        private string _createAgreementTitle;
        public string CreateAgreementTitle
        {
            get => _createAgreementTitle;
            set
            {
                // Ordinal comparison means only an exact character match skips the notification.
                if (string.Equals(_createAgreementTitle, value, StringComparison.Ordinal))
                    return;
                _createAgreementTitle = value;
                RaisePropertyChanged(nameof(CreateAgreementTitle));
            }
        }

        /// <summary>
        /// True while the editable fields are shown; after construction it is changed only by
        /// OnEditAgreementCommand.
        /// </summary>
        private bool _isEdit = false;
        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                if (_isEdit == value)
                    return;
                _isEdit = value;
                RaisePropertyChanged(nameof(IsEdit));
            }
        }

        /// <summary>
        /// Holds the date range; StartDate and EndDate read and write its properties instead of
        /// having fields of their own.
        /// </summary>
        private AgreementPostRequest _agreementPostRequest = new AgreementPostRequest();
        public AgreementPostRequest AgreementPostRequest
        {
            get => _agreementPostRequest;
            set
            {
                if (Equals(_agreementPostRequest, value))
                    return;
                _agreementPostRequest = value;
                // StartDate and EndDate are derived from this object, so replacing it must notify
                // them as well as itself.
                RaisePropertyChanged(nameof(StartDate));
                RaisePropertyChanged(nameof(EndDate));
                RaisePropertyChanged(nameof(AgreementPostRequest));
            }
        }

        /// <summary>
        /// Starts as placeholder text so the summary shows it until UpdateAgreement or
        /// OnNavigatedTo supply a real name.
        /// </summary>
        private string _readOnlyName = AppResources.AgreementEntryPlaceholder;
        public string ReadOnlyName
        {
            get => _readOnlyName;
            set
            {
                if (string.Equals(_readOnlyName, value, StringComparison.Ordinal))
                    return;
                _readOnlyName = value;
                RaisePropertyChanged(nameof(ReadOnlyName));
            }
        }

        private string _readOnlyDescription = AppResources.AgreementDescriptionEditorPlaceholder;
        public string ReadOnlyDescription
        {
            get => _readOnlyDescription;
            set
            {
                if (string.Equals(_readOnlyDescription, value, StringComparison.Ordinal))
                    return;
                _readOnlyDescription = value;
                RaisePropertyChanged(nameof(ReadOnlyDescription));
            }
        }

        /// <summary>
        /// Editable input: Data holds the text, and NotValidMessageError, set in the constructor,
        /// holds the required-field message.
        /// </summary>
        private Field _name = new Field();
        public Field Name
        {
            get => _name;
            set
            {
                if (Equals(_name, value))
                    return;
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        private Field _description = new Field();
        public Field Description
        {
            get => _description;
            set
            {
                if (Equals(_description, value))
                    return;
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Set only from navigation parameters; when non-null, CreateAgreement updates an existing
        /// agreement instead of creating one.
        /// </summary>
        private UserAgreementDetailsGetResponse _agreementDetails;

        private UserAgreementDetailsGetResponse AgreementDetails
        {
            get => _agreementDetails;
            set
            {
                if (Equals(_agreementDetails, value))
                    return;
                _agreementDetails = value;
                RaisePropertyChanged(nameof(AgreementDetails));
            }
        }
        public DateTime StartDate
        {
            get => AgreementPostRequest.StartDate;
            set
            {
                // Assigning the same instant raises no notification.
                if (DateTime.Equals(StartDate, value))
                    return;
                AgreementPostRequest.StartDate = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }
        public DateTime EndDate
        {
            get => AgreementPostRequest.EndDate;
            set
            {
                if (DateTime.Equals(EndDate, value))
                    return;
                AgreementPostRequest.EndDate = value;
                RaisePropertyChanged(nameof(EndDate));
            }
        }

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

        /// <summary>
        /// A non-empty Next is what allows OnEditAgreementCommand to toggle IsEdit.
        /// </summary>
        private string _next = AppResources.NextButton;
        public string Next
        {
            get => _next;
            set
            {
                if (string.Equals(_next, value, StringComparison.Ordinal))
                    return;
                _next = value;
                RaisePropertyChanged(nameof(Next));
            }
        }

        private string _publish;
        public string Publish
        {
            get => _publish;
            set
            {
                if (string.Equals(_publish, value, StringComparison.Ordinal))
                    return;
                _publish = value;
                RaisePropertyChanged(nameof(Publish));
            }
        }

        private DelegateCommand _onEditAgreementCommand;
        public DelegateCommand OnEditAgreementCommand
        {
            get => _onEditAgreementCommand;
            set
            {
                if (Equals(_onEditAgreementCommand, value))
                    return;
                _onEditAgreementCommand = value;
                RaisePropertyChanged(nameof(OnEditAgreementCommand));
            }
        }

        private DelegateCommand _onAddMemberCommand;
        public DelegateCommand OnAddMemberCommand
        {
            get => _onAddMemberCommand;
            set
            {
                if (Equals(_onAddMemberCommand, value))
                    return;
                _onAddMemberCommand = value;
                RaisePropertyChanged(nameof(OnAddMemberCommand));
            }
        }

        private DelegateCommand _onCreateAgreementCommand;
        public DelegateCommand OnCreateAgreementCommand
        {
            get => _onCreateAgreementCommand;
            set
            {
                if (Equals(_onCreateAgreementCommand, value))
                    return;
                _onCreateAgreementCommand = value;
                RaisePropertyChanged(nameof(OnCreateAgreementCommand));
            }
        }

        private DelegateCommand _onSaveAgreement;
        public DelegateCommand OnSaveAgreement
        {
            get => _onSaveAgreement;
            set
            {
                if (Equals(_onSaveAgreement, value))
                    return;
                _onSaveAgreement = value;
                RaisePropertyChanged(nameof(OnSaveAgreement));
            }
        }

        private DelegateCommand _onPutAgreement;
        public DelegateCommand OnPutAgreement
        {
            get => _onPutAgreement;
            set
            {
                if (Equals(_onPutAgreement, value))
                    return;
                _onPutAgreement = value;
                RaisePropertyChanged(nameof(OnPutAgreement));
            }
        }

        private DelegateCommand<string> _onNextCommand;
        public DelegateCommand<string> OnNextCommand
        {
            get => _onNextCommand;
            set
            {
                if (Equals(OnNextCommand, value))
                    return;
                _onNextCommand = value;
                RaisePropertyChanged(nameof(OnNextCommand));
            }
        }

        private DelegateCommand _onPublishCommand;
        public DelegateCommand OnPublishCommand
        {
            get => _onPublishCommand;
            set
            {
                if (Equals(_onPublishCommand, value))
                    return;
                _onPublishCommand = value;
                RaisePropertyChanged(nameof(OnPublishCommand));
            }
        }
        public CreateAgreementPageViewModel(INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Create Agreement Page");

            // Defaults for a new agreement: empty text and a range from now to exactly one day
            // later, so a start at 09:00 gives an end at 09:00 the next day.
            IsEdit = false;
            Name.Data = string.Empty;
            Description.Data = string.Empty;
            StartDate = DateTime.Now;
            EndDate = DateTime.Now.AddDays(1);

            // Toggles only while Next is non-empty, then clears Next whenever editing. From the
            // start state (IsEdit false, Next set), one call gives IsEdit true and Next empty.
            // Further calls then do nothing until UpdateAgreement restores Next, after which a
            // call sets IsEdit back to false and leaves Next set.
            OnEditAgreementCommand = new DelegateCommand(() =>
            {
                if (!string.IsNullOrEmpty(Next))
                {
                    IsEdit = !IsEdit;
                }

                if (IsEdit)
                {
                    Next = string.Empty;
                }
            });

            OnAddMemberCommand = new DelegateCommand(async () => 
            { 
                // Pushes AddMemberPage on top of this page and hands over Agreement under the key
                // that page's OnNavigatedTo reads.
                await NavigationService.NavigateAsync("AddMemberPage", new NavigationParameters { { "Agreement", Agreement } });
            });

            // Confirms the entered values into the read-only summary without contacting the API.
            OnCreateAgreementCommand = new DelegateCommand(UpdateAgreement);

            // Both API commands run through RunSafe, and CreateAgreement checks CanExecute before
            // executing them.
            OnSaveAgreement = new DelegateCommand(async () => 
            {
                await RunSafe(SaveAgreement());
            });

            OnPutAgreement = new DelegateCommand(async () => 
            {
                await RunSafe(PutAgreement());
            });

            // The command parameter reaches CreateAgreement as status.
            OnNextCommand = new DelegateCommand<string>(CreateAgreement);

            Name.NotValidMessageError = AppResources.AgreementNameRequired;
            Description.NotValidMessageError = AppResources.AgreementDescriptionRequired;
        }

        /// <summary>
        /// Rejects an empty or null name or description with an alert. Otherwise it chooses between
        /// creating and updating by whether AgreementDetails was received.
        /// </summary>
        private async void CreateAgreement(string status)
        {
            if (IsBusy)
                return;

            if (string.IsNullOrEmpty(Name.Data) ||
                string.IsNullOrEmpty(Description.Data))
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.AgreementRequiredFieldsError, AppResources.OkAlertButton);
                return;
            }

            // A null AgreementDetails means the page was not opened with existing details, so a
            // new agreement is posted.
            if (AgreementDetails == null)
            {
                if (OnSaveAgreement.CanExecute())
                    OnSaveAgreement.Execute();
            }
            else
            {
                if (OnPutAgreement.CanExecute())
                    OnPutAgreement.Execute();
            }
        }

        /// <summary>
        /// Posts a new agreement built from the current fields. On success it replaces this page
        /// with the details page for the created agreement.
        /// </summary>
        private async Task SaveAgreement()
        {
            // Checked again here because the public command can run without passing through
            // CreateAgreement.
            if (IsBusy)
                return;

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });

            // A fresh request is built from the fields; within this class the AgreementPostRequest
            // property only stores the dates.
            var agreementPostRequest = new AgreementPostRequest
            {
                Name = Name.Data,
                Description = Description.Data,
                StartDate = StartDate,
                EndDate = EndDate
            };

            var response = new AgreementPostRequestResponse();

            var agreementPostResponse = await _apiManager.PostAgreement(agreementPostRequest);
            // The body is read before the status check so it is ready for deserialising on
            // success.
            var responseBody = await agreementPostResponse.Content.ReadAsStringAsync();

            if (agreementPostResponse.IsSuccessStatusCode)
            {
                // JSON parsing runs on a thread-pool task rather than on the calling thread.
                response = await Task.Run(() => JsonConvert.DeserializeObject<AgreementPostRequestResponse>(responseBody));

                var parameters = new NavigationParameters();

                // The details page receives an AgreementGetResponse copied from the server's
                // reply, with IsOwner set to true.
                var agreementGetResponse = new AgreementGetResponse
                {
                    Id = response.Id,
                    Name = response.Name,
                    Description = response.Description,
                    StartDate = response.StartDate,
                    EndDate = response.EndDate,
                    IsOwner = true
                };

                // The key "CreateAgreement" differs from the "Agreement" key that this class reads
                // in OnNavigatedTo.
                parameters.Add("CreateAgreement", agreementGetResponse);
                await NavigationService.NavigateAsync("../CreateAgreementDetailsPage", parameters);
            }
            else
            {
                // On failure the user is alerted and the page is popped, leaving the form input
                // behind.
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.AgreementCreationError, AppResources.OkAlertButton);
                await NavigationService.GoBackAsync();
            }

            // Clears IsBusy after either branch's navigation has completed.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// Builds the same request as SaveAgreement but sends it as a PUT for Agreement.Id, so
        /// Agreement must have arrived through OnNavigatedTo before this runs.
        /// </summary>
        private async Task PutAgreement()
        {
            if (IsBusy)
                return;

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });

            var agreementPostRequest = new AgreementPostRequest
            {
                Name = Name.Data,
                Description = Description.Data,
                StartDate = StartDate,
                EndDate = EndDate
            };

            var response = new AgreementPostRequestResponse();

            var agreementPostResponse = await _apiManager.PutAgreement(agreementPostRequest, Agreement.Id);
            var responseBody = await agreementPostResponse.Content.ReadAsStringAsync();

            if (agreementPostResponse.IsSuccessStatusCode)
            {
                response  = await Task.Run(() => JsonConvert.DeserializeObject<AgreementPostRequestResponse>(responseBody));
                var parameters = new NavigationParameters();

                // Success returns to the previous page without passing the updated data back.
                await NavigationService.GoBackAsync();
            }
            else
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.AgreementUpdateError, AppResources.OkAlertButton);
                await NavigationService.GoBackAsync();
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });

        }

        /// <summary>
        /// Handler for OnCreateAgreementCommand. With both fields non-empty, it copies them into
        /// the summary and sets Next before running OnEditAgreementCommand. With Next non-empty,
        /// that command flips IsEdit, which takes the page from editing back to the summary.
        /// </summary>
        private async void UpdateAgreement()
        {
            if (string.IsNullOrEmpty(Name.Data) ||
                string.IsNullOrEmpty(Description.Data))
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.AgreementRequiredFieldsError, AppResources.OkAlertButton);
                return;
            }

            Next = AppResources.NextButton;
            ReadOnlyName = Name.Data;
            ReadOnlyDescription = Description.Data;
            OnEditAgreementCommand.Execute();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Both keys are optional and are read independently.
            if (parameters.ContainsKey("Agreement"))
            {
                var agreement = parameters["Agreement"] as AgreementGetResponse;
                Agreement = agreement;
            }

            // This key switches later submissions from POST to PUT and preloads both the summary
            // and the editable fields.
            if (parameters.ContainsKey("AgreementDetails"))
            {
                var agreementDetails = parameters["AgreementDetails"] as UserAgreementDetailsGetResponse;
                AgreementDetails = agreementDetails;
                
                // Expects a UserAgreementDetailsGetResponse under the key, since its members are
                // read straight away.
                ReadOnlyName = AgreementDetails.Name;
                ReadOnlyDescription = AgreementDetails.Description;

                Name.Data = AgreementDetails.Name;
                Description.Data = AgreementDetails.Description;
                // The dates go through the setters and are written into AgreementPostRequest.
                StartDate = AgreementDetails.StartDate;
                EndDate = AgreementDetails.EndDate;
            }
        }
    }
}
