/*
 * Backs a page that shows an agreement still being created, where the user can add or remove
 * parties, add-ons and media. Navigating to the page takes the agreement from the
 * "CreateAgreement" parameter and runs the load command. That command fetches the full details by
 * the agreement's Id, sets the list flags and rebuilds the flat add-on list. Deleting a member
 * reloads everything from the server, while deleting an add-on removes it locally and only
 * rebuilds the add-on list. The add commands pass both Agreement and AgreementDetails to other
 * pages, so they are only useful once the details have loaded.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Newtonsoft.Json;
using Acr.UserDialogs;
using System.Net.Http;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// Implements INavigatedAware so Prism calls OnNavigatedTo each time the page is shown,
    /// including on the way back from the add pages, and that call is what refreshes the data.
    /// </summary>
    public class CreateAgreementDetailsPageViewModel: BaseViewModel, INavigatedAware
    {
		#region Properties

		/// <summary>
		/// Summary agreement received through navigation; only its Id is used, both to fetch
		/// details and to delete members.
		/// </summary>
		private AgreementGetResponse _Agreement;
		public AgreementGetResponse Agreement
		{
			get => _Agreement;
			set
			{
				if (Equals(_Agreement, value))
					return;

				_Agreement = value;
				RaisePropertyChanged(nameof(Agreement));
			}
		}

		/// <summary>
		/// Full agreement as last returned by the server; members, attachments and add-ons are read
		/// from it, and it keeps its old value when a load fails.
		/// </summary>
		private UserAgreementDetailsGetResponse _AgreementDetails;
		public UserAgreementDetailsGetResponse AgreementDetails
		{
			get => _AgreementDetails;
			set
			{
				if (Equals(_AgreementDetails, value))
					return;

				_AgreementDetails = value;
				RaisePropertyChanged(nameof(AgreementDetails));
			}
		}

		private DelegateCommand _OnLoadAgreementDetailsCommand;
		public DelegateCommand OnLoadAgreementDetailsCommand
		{
			get => _OnLoadAgreementDetailsCommand;
			set
			{
				if (Equals(_OnLoadAgreementDetailsCommand, value))
					return;

				_OnLoadAgreementDetailsCommand = value;
				RaisePropertyChanged(nameof(OnLoadAgreementDetailsCommand));
			}
		}

		private DelegateCommand _OnGoBackCommand;
		public DelegateCommand OnGoBackCommand
		{
			get => _OnGoBackCommand;
			set
			{
				if (Equals(_OnGoBackCommand, value))
					return;

				_OnGoBackCommand = value;
				RaisePropertyChanged(nameof(OnGoBackCommand));
			}
		}

		private DelegateCommand _OnGoToAgreementDetails;
		public DelegateCommand OnGoToAgreementDetails
		{
			get => _OnGoToAgreementDetails;
			set
			{
				if (Equals(_OnGoToAgreementDetails, value))
					return;

				_OnGoToAgreementDetails = value;
				RaisePropertyChanged(nameof(OnGoToAgreementDetails));
			}
		}

		private DelegateCommand _OnAddPartyCommand;
		public DelegateCommand OnAddPartyCommand
		{
			get => _OnAddPartyCommand;
			set
			{
				if (Equals(_OnAddPartyCommand, value))
					return;

				_OnAddPartyCommand = value;
				RaisePropertyChanged(nameof(OnAddPartyCommand));
			}
		}

		private DelegateCommand _OnAddAddOnCommand;
		public DelegateCommand OnAddAddOnCommand
		{
			get => _OnAddAddOnCommand;
			set
			{
				if (Equals(_OnAddAddOnCommand, value))
					return;

				_OnAddAddOnCommand = value;
				RaisePropertyChanged(nameof(OnAddAddOnCommand));
			}
		}

		private DelegateCommand _OnAddMediaCommand;
		public DelegateCommand OnAddMediaCommand
		{
			get => _OnAddMediaCommand;
			set
			{
				if (Equals(_OnAddMediaCommand, value))
					return;

				_OnAddMediaCommand = value;
				RaisePropertyChanged(nameof(OnAddMediaCommand));
			}
		}

		private DelegateCommand<Member> _DeleteMemberCommand;
		public DelegateCommand<Member> DeleteMemberCommand
		{
			get => _DeleteMemberCommand;
			set
			{
				if (Equals(_DeleteMemberCommand, value))
					return;

				_DeleteMemberCommand = value;
				RaisePropertyChanged(nameof(DeleteMemberCommand));
			}
		}

		private DelegateCommand<Addon> _DeleteAddOnCommand;
		public DelegateCommand<Addon> DeleteAddOnCommand
		{
			get => _DeleteAddOnCommand;
			set
			{
				if (Equals(_DeleteAddOnCommand, value))
					return;

				_DeleteAddOnCommand = value;
				RaisePropertyChanged(nameof(DeleteAddOnCommand));
			}
		}

		/// <summary>
		/// Flat list for display: each add-on contributes a title entry with its name, followed by
		/// its answered inputs.
		/// </summary>
		private ObservableCollection<Input> _AddOnsList = new ObservableCollection<Input>();
		public ObservableCollection<Input> AddOnsList
		{
			get => _AddOnsList;
			set
			{
				// ObservableCollection does not override Equals, so this is a reference check and
				// assigning a new collection always raises the change.
				if (Equals(AddOnsList, value))
					return;

				_AddOnsList = value;

				RaisePropertyChanged(nameof(AddOnsList));
			}
		}

		private bool _AddOnsListHasData;
		public bool AddOnsListHasData
		{
			get => _AddOnsListHasData;
			set
			{
				if (_AddOnsListHasData == value)
					return;

				_AddOnsListHasData = value;
				RaisePropertyChanged(nameof(AddOnsListHasData));
			}
		}

		private bool _PartyListHasData;
		public bool PartyListHasData
		{
			get => _PartyListHasData;
			set
			{
				if (_PartyListHasData == value)
					return;

				_PartyListHasData = value;
				RaisePropertyChanged(nameof(PartyListHasData));
			}
		}

		/// <summary>
		/// True while the agreement has fewer than two members; it is set in LoadAgreementDetails.
		/// </summary>
		private bool _HasMembers;
		public bool HasMembers
		{
			get => _HasMembers;
			set
			{
				if (_HasMembers == value)
					return;

				_HasMembers = value;
				RaisePropertyChanged(nameof(HasMembers));
			}
		}

		private bool _MediaListHasData;
		public bool MediaListHasData
		{
			get => _MediaListHasData;
			set
			{
				if (_MediaListHasData == value)
					return;

				_MediaListHasData = value;
				RaisePropertyChanged(nameof(MediaListHasData));
			}
		}

		#endregion
		public CreateAgreementDetailsPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService = null) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
			// RunSafe receives the task that LoadAgreementDetails has already started.
			OnLoadAgreementDetailsCommand = new DelegateCommand(async () =>
			{
				await RunSafe(LoadAgreementDetails());
			});

			OnGoBackCommand = new DelegateCommand(async () =>
			{
				await NavigationService.GoBackAsync();
			});

			DeleteMemberCommand = new DelegateCommand<Member>(async (param) =>
			{
				await DeleteMemberAsync(param);
			});

			// Does nothing until the details have loaded.
			OnGoToAgreementDetails = new DelegateCommand(async () =>
			{
				if (AgreementDetails == null)
					return;

				// A summary built from the loaded details goes under the same key this page reads
				// in OnNavigatedTo, with IsOwner forced to true.
				NavigationParameters parameters = new NavigationParameters();

				parameters.Add("CreateAgreement", new AgreementGetResponse
				{
					Id = AgreementDetails.Id,
					Name = AgreementDetails.Name,
					Description = AgreementDetails.Description,
					StartDate = AgreementDetails.StartDate,
					EndDate = AgreementDetails.EndDate,
					IsOwner = true
				});

				// An absolute URI makes Prism replace the whole navigation stack with this path,
				// so the creation pages are not left behind to go back to.
				await NavigationService.NavigateAsync(new Uri("/MasterDetailMenuPage/NavigationPage/HomePage/AgreementDetailsPage", UriKind.Absolute), parameters);
			});

			OnAddPartyCommand = new DelegateCommand(async () =>
			{
				NavigationParameters parameters = new NavigationParameters();

				parameters.Add("Agreement", Agreement);

				parameters.Add("AgreementDetails", AgreementDetails);

				await NavigationService.NavigateAsync("AddMemberPage", parameters);
			});

			DeleteAddOnCommand = new DelegateCommand<Addon>(async (param) =>
			{
				await RunSafe(DeleteAddOn(param));
			});

			// Both this and the media command open AddAddOnsPage with the same two objects; only
			// the extra flag key differs.
			OnAddAddOnCommand = new DelegateCommand(async () =>
			{
				NavigationParameters parameters = new NavigationParameters();

				parameters.Add("Agreement", Agreement);

				parameters.Add("AgreementDetails", AgreementDetails);

				parameters.Add("CreateAgreementAddAddon", true);

				await NavigationService.NavigateAsync("AddAddOnsPage", parameters);
			});

			OnAddMediaCommand = new DelegateCommand(async () =>
			{
				NavigationParameters parameters = new NavigationParameters();

				parameters.Add("Agreement", Agreement);

				parameters.Add("AgreementDetails", AgreementDetails);

				parameters.Add("CreateAgreementAddMedia", true);

				await NavigationService.NavigateAsync("AddAddOnsPage", parameters);
			});
		}

		/// <summary>
		/// Removes a member identified by the agreement Id and the member's email. On success it
		/// reruns the load command so lists and flags come from the server again. A bad status and
		/// an exception both end in the same three-second toast.
		/// </summary>
		async Task DeleteMemberAsync(Member member)
        {
            try
            {
				AcrPageDialog.ShowLoading();

				var agreementResponse = await _apiManager.DeleteAgrementUser(Agreement.Id, member.Email);
				var response = await agreementResponse.Content.ReadAsStringAsync();

				// The loading indicator is hidden before the status check; if the request throws,
				// the catch hides it.
				AcrPageDialog.HideLoading();

				if (agreementResponse.IsSuccessStatusCode)
				{
					// Execute does not wait for the reload, which runs through RunSafe on its own.
					OnLoadAgreementDetailsCommand.Execute();
				}
				else
				{
					AcrPageDialog.Toast(AppResources.AgreementUserDeleteError, new TimeSpan(0, 0, 3));
				}
			}
			catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
				AcrPageDialog.HideLoading();
				AcrPageDialog.Toast(AppResources.AgreementUserDeleteError, new TimeSpan(0, 0, 3));
            }

			IsBusy = false;
		}

		/// <summary>
		/// Details are fetched only when an Agreement is set. Without one, or when the request
		/// fails, the flags below are computed from whatever AgreementDetails already holds. Any
		/// exception is only reported to App Center, and nothing is shown to the user.
		/// </summary>
		async Task LoadAgreementDetails()
        {
            try
            {
				if (Agreement != null)
				{
					var agreementResponse = await _apiManager.GetAgreement(Agreement.Id);
					var response = await agreementResponse.Content.ReadAsStringAsync();

					if (agreementResponse.IsSuccessStatusCode)
					{
						// Deserialization runs on a thread-pool thread so the parse does not block
						// the caller.
						UserAgreementDetailsGetResponse result = await Task.Run(() => JsonConvert.DeserializeObject<UserAgreementDetailsGetResponse>(response));
						AgreementDetails = result;
					}
					else
					{
						AcrPageDialog.Toast(AppResources.AgreementDetailsLoadError, new TimeSpan(0, 0, 3));
					}
				}

				PartyListHasData = AgreementDetails.Members.Count > 0;
				// For example, one member makes both PartyListHasData and HasMembers true, while
				// two members leave PartyListHasData true and make HasMembers false.
				HasMembers = AgreementDetails.Members.Count < 2;
				MediaListHasData = AgreementDetails.Attachments.Count > 0;

				// LoadAddOns is async void and not awaited, so this method can return before the
				// add-on list is built.
				LoadAddOns();
			}
			catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

		/// <summary>
		/// Has no try block of its own; the command runs it inside RunSafe.
		/// </summary>
		public async Task DeleteAddOn(Addon addOnSelected)
		{
			HttpResponseMessage agreementResponse = await _apiManager.DeleteAgreementAddOn(addOnSelected.Id);

			// On success the add-on is dropped from the local details instead of reloading them,
			// so the server is not queried again.
			if (agreementResponse.IsSuccessStatusCode)
			{
				// The answers shown are rebuilt from what is left.
				AgreementDetails.Addons.Remove(addOnSelected);
				LoadAddOns();
			}
			else
			{
				AcrPageDialog.Toast(AppResources.ErrorDeletingAddOn, new TimeSpan(0, 0, 5));
			}
		}

		/// <summary>
		/// Any exception stops the rebuild partway, leaving the entries already added, and
		/// AddOnsListHasData keeps its old value.
		/// </summary>
		async void LoadAddOns()
		{
			try
			{
				AddOnsList = new ObservableCollection<Input>();

				foreach (var item in AgreementDetails.Addons)
				{
					AddOnsList.Add(new Input
					{
						Type = Helpers.AddOnSubType.title.ToString(),
						Result = item.Name,
					});

					// Answers goes through ToUnescapedJson and is parsed as a RootComponent whose
					// pages hold rows, columns and inputs.
					RootComponent dataJson = await Task.Run(() => JsonConvert.DeserializeObject<RootComponent>(item.Answers.ToUnescapedJson()));

					for (int i = 0; i < dataJson.Pages.Count; i++)
					{
						// Only the inputs of the first column of the first row count. A page with
						// null Rows or Columns is skipped, while an empty list makes First throw
						// and ends the whole rebuild.
						var inputs = dataJson.Pages[i].Rows?.First().Columns?.First().Inputs;

						if (inputs == null)
							continue;

						// Inputs without a Result are left out. For example, an add-on with three
						// inputs, one unanswered, adds its title plus two entries, three in all.
						foreach (var input in inputs)
						{
							if (input.Result != null)
							{
								string resultString = input.Result.ToString();

								if (resultString.Length > 2)
								{
									string temp = resultString.Remove(0, 0).Remove(input.Result.ToString().Length - 2, 0);

									input.Result = temp;
								}

								if (input.Result != null)
									AddOnsList.Add(input);
							}
						}
					}
				}

				AddOnsListHasData = AddOnsList.Count > 0;
			}
			catch (Exception ex)
			{
				Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
			}
		}

		/// <summary>
		/// The agreement is replaced only when the parameter is present, so returning from another
		/// page keeps the current one and just reloads it.
		/// </summary>
		public void OnNavigatedTo(INavigationParameters parameters)
		{
			if (parameters.ContainsKey("CreateAgreement"))
			{
				Agreement = parameters["CreateAgreement"] as AgreementGetResponse;
			}

			OnLoadAgreementDetailsCommand.Execute();
		}

		public void OnNavigatedFrom(INavigationParameters parameters)
		{

		}
	}
}
