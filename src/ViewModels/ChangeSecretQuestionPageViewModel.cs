/*
 * Collects a new secret question and answer, checks that both are filled, posts them to the API,
 * and sets a submitted flag the view can react to. Control moves from
 * OnChangeSecretQuestionCommand, which validates, into OnChangeUserSecretQuestionCommand, which
 * runs the post through RunSafe. A non-success response shows the API's first error message in an
 * alert. OnDoneCommand leaves the page at once, while OnCancelCommand asks for confirmation first.
 * The selectable questions are a fixed list of six localized strings built in the constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Plugin.Settings;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Common;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Xamarin.Essentials;

namespace JalreVo.ViewModels
{
    public class ChangeSecretQuestionPageViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Starts false and is only set to true after a successful post. Nothing in this class
        /// resets it.
        /// </summary>
        private bool _isSubmitted;
        public bool IsSubmitted
        {
            get => _isSubmitted;
            set
            {
                if (_isSubmitted == value)
                    return;
                _isSubmitted = value;
                RaisePropertyChanged(nameof(IsSubmitted));
            }
        }

        private Field _secretQuestionField;
        public Field SecretQuestionField
        {
            get => _secretQuestionField;
            set
            {
                if (Equals(_secretQuestionField, value))
                    return;
                _secretQuestionField = value;
                RaisePropertyChanged(nameof(SecretQuestionField));
            }
        }

        private Field _questionAnswerField;
        public Field QuestionAnswerField
        {
            get => _questionAnswerField;
            set
            {
                if (Equals(_questionAnswerField, value))
                    return;
                _questionAnswerField = value;
                RaisePropertyChanged(nameof(QuestionAnswerField));
            }
        }

        private ObservableCollection<string> _secretQuestions;
        public ObservableCollection<string> SecretQuestions
        {
            get => _secretQuestions;
            set
            {
                // Compares through the getter, which returns the same field. Assigning the same
                // collection instance again raises no change notification.
                if (Equals(SecretQuestions, value))
                    return;
                _secretQuestions = value;
                RaisePropertyChanged(nameof(SecretQuestions));
            }
        }

        #region Commands
        private DelegateCommand _onChangeSecretQuestionCommand;
        public DelegateCommand OnChangeSecretQuestionCommand
        {
            get => _onChangeSecretQuestionCommand;
            set
            {
                if (Equals(_onChangeSecretQuestionCommand, value))
                    return;
                _onChangeSecretQuestionCommand = value;
                RaisePropertyChanged(nameof(OnChangeSecretQuestionCommand));
            }
        }

        private DelegateCommand _onChangeUserSecretQuestionCommand;
        public DelegateCommand OnChangeUserSecretQuestionCommand
        {
            get => _onChangeUserSecretQuestionCommand;
            set
            {
                if (Equals(_onChangeUserSecretQuestionCommand, value))
                    return;
                _onChangeUserSecretQuestionCommand = value;
                RaisePropertyChanged(nameof(OnChangeUserSecretQuestionCommand));
            }
        }

        private DelegateCommand _onDoneCommand;
        public DelegateCommand OnDoneCommand
        {
            get => _onDoneCommand;
            set
            {
                if (Equals(_onDoneCommand, value))
                    return;
                _onDoneCommand = value;
                RaisePropertyChanged(nameof(OnDoneCommand));
            }
        }

        private DelegateCommand _onCancelCommand;
        public DelegateCommand OnCancelCommand
        {
            get => _onCancelCommand;
            set
            {
                if (Equals(_onCancelCommand, value))
                    return;
                _onCancelCommand = value;
                RaisePropertyChanged(nameof(OnCancelCommand));
            }
        }
        #endregion
        #endregion

        #region Constructors
        public ChangeSecretQuestionPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            // Both fields start as empty Field instances so the validation and the request builder
            // can read their Data immediately.
            SecretQuestionField = new Field();
            QuestionAnswerField = new Field();
            ObservableCollection<string> tempSecretQuestions = new ObservableCollection<string>()
            {
                AppResources.CityQuestion,
                AppResources.MovieQuestion,
                AppResources.FatherQuestion,
                AppResources.MotherQuestion,
                AppResources.FavoriteActorQuestion,
                AppResources.FavoritePlaceQuestion
            };
            SecretQuestions = tempSecretQuestions;

            Analytics.TrackEvent("User Navigated to Change Secret Question Page");
            OnChangeSecretQuestionCommand = new DelegateCommand(ChangeSecretQuestion);
                // The async lambda becomes a fire-and-forget handler. DelegateCommand.Execute
                // returns at the lambda's first await, so a caller does not wait for the post to
                // finish.
                OnChangeUserSecretQuestionCommand = new DelegateCommand(async () => { await RunSafe(ChangeUserSecretQuestionCommand()); });
            OnDoneCommand = new DelegateCommand(async () => { await NavigationService.GoBackAsync(); });
            OnCancelCommand = new DelegateCommand(async () => { await Cancel(); });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the request from the two bound fields and posts it. The body is read as a string
        /// before the status is checked, so the same text can be parsed as either the success
        /// response or an API error.
        /// </summary>
        async Task ChangeUserSecretQuestionCommand()
        {
            SecretQuestionPostRequest changeSecretQuestionRequest = new SecretQuestionPostRequest
            {
                SecretQuestion = SecretQuestionField.Data,
                SecretAnswer = QuestionAnswerField.Data
            };
            ChangeSecretQuestionPostResponse changeSecretQuestionResult = new ChangeSecretQuestionPostResponse();

            HttpResponseMessage changeSecretQuestionResponse = await _apiManager.PostUpdateSecretQuestion(changeSecretQuestionRequest);
            string response = await changeSecretQuestionResponse.Content.ReadAsStringAsync();

            if (changeSecretQuestionResponse.IsSuccessStatusCode)
            {
                // Parsing runs on a thread-pool task through Task.Run. IsSubmitted is set only on
                // this success branch.
                changeSecretQuestionResult = await Task.Run(() =>
                    JsonConvert.DeserializeObject<ChangeSecretQuestionPostResponse>(response));
                IsSubmitted = true;
            }
            else
            {
                JalreVoApiError apiError = await Task.Run(() =>
                    JsonConvert.DeserializeObject<JalreVoApiError>(response));
                // Only the first entry of the error list is shown to the user.
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, apiError.Errors[0], AppResources.OkAlertButton);
            }
        }

        /// <summary>
        /// This is async void because it is the target of a plain DelegateCommand. If either field
        /// is empty, each field's IsNotValid flag is set from its own emptiness and a
        /// required-fields alert is shown. For example, a chosen question with a blank answer marks
        /// only QuestionAnswerField. A filled field has its flag reset to false in that branch, but
        /// the valid branch does not clear the flags.
        /// </summary>
        async void ChangeSecretQuestion()
        {
            if (string.IsNullOrEmpty(SecretQuestionField.Data) || string.IsNullOrEmpty(QuestionAnswerField.Data))
            {
                SecretQuestionField.IsNotValid = String.IsNullOrEmpty(SecretQuestionField.Data);
                QuestionAnswerField.IsNotValid = String.IsNullOrEmpty(QuestionAnswerField.Data);

                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.RequiredFieldsError, AppResources.OkAlertButton);
            }
            else
            {
                // Submits through the command rather than calling the method directly, so the post
                // always goes through the same RunSafe wrapper.
                if (OnChangeUserSecretQuestionCommand.CanExecute())
                {
                    OnChangeUserSecretQuestionCommand.Execute();
                }
            }
        }

        private async Task Cancel()
        {
            // Returns true only when the accept button is pressed. Dismissing or declining keeps
            // the user on the page with the entered values.
            bool isConfirm = await PageDialogService.DisplayAlertAsync(AppResources.CancelAlertTitle, AppResources.CancelChangePassword, AppResources.AcceptAlertButton, AppResources.CancelAlertButton);
            
            if (isConfirm)
            {
                await NavigationService.GoBackAsync();
            }
        }
        #endregion
    }
}
