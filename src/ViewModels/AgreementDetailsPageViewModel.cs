/*
 * Backs a Prism/Xamarin.Forms page that shows one agreement, its members, responsibilities,
 * add-ons and attachments, and lets the user agree, leave, suspend, counter, publish or edit it.
 * OnNavigatedTo stores the agreement summary passed in and usually runs
 * OnLoadAgreementDetailsCommand. That command fetches the full details by the summary's Id,
 * deserializes them into AgreementDetails, derives list heights and ownership, rebuilds the add-on
 * inputs and finally maps the status code onto the status text, colours and button flags. The
 * action commands share the inherited IsBusy flag as a guard, ask for confirmation where needed,
 * call the API through RunSafe, then navigate or show a toast. Derived properties such as
 * ShowBars, IsMember and IsAbleToSuspend are recomputed on read, so the setters of the flags they
 * depend on raise change notifications for them too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microcharts;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalreVo.Helpers;
using JalreVo.Helpers.Events;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// Implements INavigatedAware so that Prism calls OnNavigatedTo with the navigation parameters
    /// whenever this page becomes the current one.
    /// </summary>
    public class AgreementDetailsPageViewModel : BaseViewModel, INavigatedAware
    {
        private string editButtonText;
        /// <summary>
        /// Summary record received through navigation; its Id is the key for every API call here,
        /// so it must be set before any load or action command runs.
        /// </summary>
        private AgreementGetResponse agreement;
        /// <summary>
        /// Full details returned by GetAgreement; it replaces the empty instance created in the
        /// constructor after each successful load.
        /// </summary>
        private UserAgreementDetailsGetResponse agreementDetails;
        private DelegateCommand onUserAgreementsHistoryDetailsCommand;
        private string statusOfAgreement;
        private Color statusColor;
        private Color statusTextColor;
        private bool isWaitingAndDefault;
        private bool isWaitingAndCreator;
        private bool isAvailableToPublish;
        private bool isSuspended;
        private bool isCreateAgreement;
        private bool canEdit;
        private bool isOwner;
        /// <summary>
        /// Set from the attachment count during each load; the value is true when the agreement has
        /// at least one attachment.
        /// </summary>
        private bool attachmentHasNoData;
        private bool showSignatureText;
        private DelegateCommand onSegmentControlClickedCommand;
        private bool isAgreementsDetailsActive;
        private string segmentSelectedItem;
        private DelegateCommand<Attachment> onAttachmentItemTappedCommand;
        private List<string> tabs;
        private bool isMemberAndCanLeave;
        /// <summary>
        /// Pixel heights computed in LoadAgreementDetails and bound by the view to size its lists.
        /// </summary>
        private int flowListHeight;
        private int responsibilitiesListHeight;
        private int ideasListHeight;
        private ObservableCollection<Member> responsibilitiesMembersList;
        private DelegateCommand onEditAgreementCommand;
        private DelegateCommand onAgreeCommand;
        private DelegateCommand onSuspendCommand;
        private DelegateCommand onDisagreeCommand;
        private DelegateCommand onCounterCommand;
        private DelegateCommand onDiscussionBoardCommand;
        private DelegateCommand onTimeSheetCommand;
        private DelegateCommand onLoadAgreementDetailsCommand;
        private DelegateCommand onPublishCommand;
        /// <summary>
        /// Starts as an empty collection in the constructor and is not refilled by any method here.
        /// </summary>
        private ObservableCollection<AttachmentGetResponse> items;
        /// <summary>
        /// Flattened add-on rows: one title Input per add-on, followed by that add-on's answered
        /// inputs, rebuilt by LoadAddOns.
        /// </summary>
        private ObservableCollection<Input> addOnsList;
        /// <summary>
        /// Kept so the constructor can subscribe to UpdateAgreementDetailsEvent and reload the
        /// details when it is published.
        /// </summary>
        private IEventAggregator _eventAggregator;

        public string EditButtonText
        {
            get => editButtonText;
            set
            {
                if (editButtonText == value) return;

                editButtonText = value;
                RaisePropertyChanged();
            }
        }

        public AgreementGetResponse Agreement
        {
            get => agreement;
            set
            {
                if (Equals(agreement, value)) return;

                agreement = value;
                RaisePropertyChanged();
            }
        }

        public UserAgreementDetailsGetResponse AgreementDetails
        {
            get => agreementDetails;
            set
            {
                // Equals here compares by reference unless the response type overrides it, so
                // assigning a freshly deserialized object always counts as a change.
                if (Equals(agreementDetails, value)) return;

                agreementDetails = value;
                // Purpose and TimeFrame are computed from AgreementDetails, so their bindings must
                // be told to refresh whenever the details object is replaced.
                RaisePropertyChanged(nameof(Purpose));
                RaisePropertyChanged(nameof(TimeFrame));
                RaisePropertyChanged(nameof(AgreementDetails));
            }
        }

        /// <summary>
        /// Command to go to a specific history detail
        /// </summary>
        public DelegateCommand OnUserAgreementsHistoryDetailsCommand
        {
            get => onUserAgreementsHistoryDetailsCommand;
            set
            {
                if (Equals(onUserAgreementsHistoryDetailsCommand, value)) return;
                
                onUserAgreementsHistoryDetailsCommand = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// These two labels fill Tabs, the items of the segment control that switches between the
        /// agreement view and the attachments view.
        /// </summary>
        public const string AgreementDetailsTab = "AGREEMENT";
        public const string AttachmentsTab = "ATTACHMENTS";
        
        public string StatusOfAgreement
        {
            get => statusOfAgreement;
            set
            {
                if (string.Equals(statusOfAgreement, value, StringComparison.Ordinal)) return;
                
                statusOfAgreement = value;
                RaisePropertyChanged();
            }
        }
        
        public Color StatusColor
        {
            get => statusColor;
            set
            {
                if (statusColor == value) return;

                statusColor = value;
                RaisePropertyChanged();
            }
        }

        public Color StatusTextColor
        {
            get => statusTextColor;
            set
            {
                if (statusTextColor == value) return;

                statusTextColor = value;
                RaisePropertyChanged();
            }
        }

        public bool IsWaitingAndDefault
        {
            get => isWaitingAndDefault;
            set
            {
                if (isWaitingAndDefault == value) return;

                isWaitingAndDefault = value;
                RaisePropertyChanged();
            }
        }

        public bool IsWaitingAndCreator
        {
            get => isWaitingAndCreator;
            set
            {
                if (isWaitingAndCreator == value) return;

                isWaitingAndCreator = value;
                RaisePropertyChanged();
            }
        }

        public bool IsAvailableToPublish
        {
            get => isAvailableToPublish;
            set
            {
                if (isAvailableToPublish == value) return;

                isAvailableToPublish = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSuspended
        {
            get => isSuspended;
            set
            {
                if (isSuspended == value) return;

                isSuspended = value;
                // ShowBars and IsMember both read IsSuspended, so they are re-announced here;
                // setting IsSuspended true hides the bars and makes IsMember false.
                RaisePropertyChanged(nameof(ShowBars));
                RaisePropertyChanged(nameof(IsMember));
                RaisePropertyChanged();
            }
        }

        public bool IsCreateAgreement
        {
            get => isCreateAgreement;
            set
            {
                if (isCreateAgreement == value) return;

                isCreateAgreement = value;
                // ShowBars and IsAbleToSuspend read this flag; while an agreement is being created
                // both evaluate to false.
                RaisePropertyChanged(nameof(ShowBars));
                RaisePropertyChanged(nameof(IsAbleToSuspend));
                RaisePropertyChanged();
            }
        }

        public bool CanEdit
        {
            get => canEdit;
            set
            {
                if (canEdit == value) return;

                canEdit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// True only when the agreement is neither suspended nor in create mode.
        /// </summary>
        public bool ShowBars => !IsSuspended && !IsCreateAgreement;

        public bool IsOwner
        {
            get => isOwner;
            set
            {
                if (isOwner == value) return;

                isOwner = value;
                // IsAbleToSuspend and IsMember depend on ownership, so both are re-announced when
                // it changes.
                RaisePropertyChanged(nameof(IsAbleToSuspend));
                RaisePropertyChanged(nameof(IsMember));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only the owner can suspend, and never while the agreement is still being created.
        /// </summary>
        public bool IsAbleToSuspend => IsOwner && !IsCreateAgreement;

        public bool AttachmentHasNoData
        {
            get => attachmentHasNoData;
            set
            {
                if (attachmentHasNoData == value) return;

                attachmentHasNoData = value;
                RaisePropertyChanged();
            }
        }

        public bool ShowSignatureText
        {
            get => showSignatureText;
            set
            {
                if (showSignatureText == value) return;

                showSignatureText = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnSegmentControlClickedCommand
        {
            get => onSegmentControlClickedCommand;
            set
            {
                if (Equals(onSegmentControlClickedCommand, value)) return;

                onSegmentControlClickedCommand = value;
                RaisePropertyChanged();
            }
        }

        public bool IsAgreementsDetailsActive
        {
            get => isAgreementsDetailsActive;
            set
            {
                if (isAgreementsDetailsActive == value) return;

                isAgreementsDetailsActive = value;
                RaisePropertyChanged();
            }
        }

        public string SegmentSelectedItem
        {
            get => segmentSelectedItem;
            set
            {
                if (string.Equals(segmentSelectedItem, value, StringComparison.Ordinal)) return;

                segmentSelectedItem = value;
                RaisePropertyChanged();
            }
        }
        
        public DelegateCommand<Attachment> OnAttachmentItemTappedCommand
        {
            get => onAttachmentItemTappedCommand;
            set
            {
                // Compares through the property getter, which returns the same backing field, so
                // the check is the same as comparing the field.
                if (Equals(OnAttachmentItemTappedCommand, value)) return;

                onAttachmentItemTappedCommand = value;
                RaisePropertyChanged();
            }
        }

        public List<string> Tabs
        {
            get => tabs;
            set
            {
                if (Equals(Tabs, value)) return;

                tabs = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A user counts as a member here only when they are not the owner and the agreement is not
        /// suspended; IsMemberAndCanLeave copies this value at the time SetAgreementStatus runs.
        /// </summary>
        public bool IsMember => !IsOwner && !IsSuspended;
        
        /// <summary>
        /// Stored rather than computed, so it keeps the value copied in the Waiting or Draft status
        /// case until the next status update.
        /// </summary>
        public bool IsMemberAndCanLeave
        {
            get => isMemberAndCanLeave;
            set
            {
                if (isMemberAndCanLeave == value) return;

                isMemberAndCanLeave = value;
                RaisePropertyChanged();
            }
        }

        public int FlowListHeight
        {
            get => flowListHeight;
            set
            {
                if (flowListHeight == value) return;

                flowListHeight = value;
                RaisePropertyChanged();
            }
        }
        
        public int ResponsibilitiesListHeight
        {
            get => responsibilitiesListHeight;
            set
            {
                if (responsibilitiesListHeight == value) return;

                responsibilitiesListHeight = value;
                RaisePropertyChanged();
            }
        }
        
        public int IdeasListHeight
        {
            get => ideasListHeight;
            set
            {
                if (ideasListHeight == value) return;

                ideasListHeight = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<Member> ResponsibilitiesMembersList
        {
            get => responsibilitiesMembersList;
            set
            {
                if (Equals(ResponsibilitiesMembersList, value)) return;

                responsibilitiesMembersList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Falls back to an empty string both when no details are loaded and when the description
        /// is null, so the bound label never receives null.
        /// </summary>
        public string Purpose => AgreementDetails != null ? AgreementDetails.Description ?? string.Empty : string.Empty;

        /// <summary>
        /// Formats both dates as a three-letter month, two-digit day and two-digit year joined by
        /// an em dash; month names follow the current culture because no culture is passed.
        /// </summary>
        public string TimeFrame
        {
            get
            {
                if (AgreementDetails != null)
                {
                    var startDate = AgreementDetails.StartDate.ToString("MMM-dd-yy");
                    var endDate = AgreementDetails.EndDate.ToString("MMM-dd-yy");
                    return startDate + " — " + endDate;
                }

                return string.Empty;
            }
        }
        

        public DelegateCommand OnEditAgreementCommand
        {
            get => onEditAgreementCommand;
            set
            {
                if (Equals(onEditAgreementCommand, value)) return;

                onEditAgreementCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnAgreeCommand
        {
            get => onAgreeCommand;
            set
            {
                if (Equals(onAgreeCommand, value)) return;
                
                onAgreeCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public DelegateCommand OnSuspendCommand
        {
            get => onSuspendCommand;
            set
            {
                if (Equals(onSuspendCommand, value)) return;
                
                onSuspendCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public DelegateCommand OnDisagreeCommand
        {
            get => onDisagreeCommand;
            set
            {
                if (Equals(onDisagreeCommand, value)) return;
                
                onDisagreeCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnCounterCommand
        {
            get => onCounterCommand;
            set
            {
                if (Equals(onCounterCommand, value)) return;
                
                onCounterCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnDiscussionBoardCommand
        {
            get => onDiscussionBoardCommand;
            set
            {
                if (Equals(onDiscussionBoardCommand, value)) return;
                
                onDiscussionBoardCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnTimeSheetCommand
        {
            get => onTimeSheetCommand;
            set
            {
                if (Equals(onTimeSheetCommand, value)) return;
                
                onTimeSheetCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public DelegateCommand OnLoadAgreementDetailsCommand
        {
            get => onLoadAgreementDetailsCommand;
            set
            {
                if (Equals(onLoadAgreementDetailsCommand, value)) return;

                onLoadAgreementDetailsCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OnPublishCommand
        {
            get => onPublishCommand;
            set
            {
                if (Equals(onPublishCommand, value)) return;
                
                onPublishCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ObservableCollection<AttachmentGetResponse> Items
        {
            get => items;
            set
            {
                if (Equals(Items, value)) return;

                items = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<Input> AddOnsList
        {
            get => addOnsList;
            set
            {
                if (Equals(AddOnsList, value)) return;

                addOnsList = value;
                RaisePropertyChanged();
            }
        }
        
        public AgreementDetailsPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService, IEventAggregator eventAggregator)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            // Starting with an empty details object lets Purpose, TimeFrame and the commands that
            // read AgreementDetails work before the first load completes.
            AgreementDetails = new UserAgreementDetailsGetResponse();
            
            StatusTextColor = Color.White;

            // Editing is allowed by default; OnNavigatedTo turns it off when the summary says the
            // user is not the owner, and SetAgreementStatus turns it off for Active and Expired
            // agreements.
            CanEdit = true;

            // The agreement view is shown first; OnSegmentControlClickedCommand flips this flag to
            // switch to attachments and back.
            IsAgreementsDetailsActive = true;
            
            Tabs = new List<string>
            {
                AgreementDetailsTab,
                AttachmentsTab
            };
            
            ResponsibilitiesMembersList = new ObservableCollection<Member>();

            Items = new ObservableCollection<AttachmentGetResponse>();
            
            AddOnsList = new ObservableCollection<Input>();

            Analytics.TrackEvent("User Navigated to Agreement Details Page");
            
            _eventAggregator = eventAggregator;
            // Any publisher of UpdateAgreementDetailsEvent makes this page reload its details; the
            // event payload is ignored.
            _eventAggregator.GetEvent<UpdateAgreementDetailsEvent>().Subscribe( obj =>
            {
                if (OnLoadAgreementDetailsCommand.CanExecute())
                    OnLoadAgreementDetailsCommand.Execute();
            });
            
            // Edit flow: if the button currently reads Save, the page leaves create mode and the
            // button becomes Edit; in every case with a summary and a non-empty button text it
            // opens AgreementCanvasPage with both the summary and the loaded details. An empty
            // button text, which SetAgreementStatus sets for Active and Expired agreements, makes
            // the command do nothing but toggle IsBusy.
            OnEditAgreementCommand = new DelegateCommand(async () =>
            {
                if (IsBusy) return;
                
                // IsBusy is changed on the main thread because the view binds to it and the
                // command body continues after awaits.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });

                if (Agreement != null && !string.IsNullOrEmpty(EditButtonText))
                {
                    if (EditButtonText.Equals(AppResources.SaveButton))
                    {
                        EditButtonText = AppResources.EditButton;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Chained assignment clears both flags; clearing IsCreateAgreement
                            // also refreshes ShowBars and IsAbleToSuspend.
                            IsBusy = IsCreateAgreement = false;
                        });
                    }
                   
                    var navigationParam = new NavigationParameters
                    {
                        {"Agreement", Agreement},
                        {"AgreementDetails", AgreementDetails}
                    };
                    
                    // Both objects are passed so the canvas page can edit the details without
                    // fetching them again.
                    await NavigationService.NavigateAsync("AgreementCanvasPage", navigationParam);
                }
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            });
            
            // The agree, suspend and leave commands share one shape: skip while busy, ask a yes/no
            // question, and hand the API call to the inherited RunSafe only if the user confirms.
            OnAgreeCommand = new DelegateCommand( async () => 
            {
                if (IsBusy) return;

                var isConfirmed =
                    await PageDialogService.DisplayAlertAsync(AppResources.AgreeTitle, AppResources.AgreeToAgreementConfirmation, AppResources.YesButton, AppResources.NoButton);
                
                if (!isConfirmed) return;

                // AgreeToAgreement checks IsBusy again itself, so it also returns early if another
                // action started while the dialog was open.
                await RunSafe(AgreeToAgreement());
            });
            
            OnSuspendCommand = new DelegateCommand( async () => 
            {
                if (IsBusy) return;

                var isConfirmed =
                    await PageDialogService.DisplayAlertAsync(AppResources.SuspendTitle, AppResources.SuspendAgreementConfirmation, AppResources.YesButton, AppResources.NoButton);
                
                if (!isConfirmed) return;

                await RunSafe(SuspendAgreement());
            });
            
            OnDisagreeCommand = new DelegateCommand( async () => 
            {
                if (IsBusy) return;

                var isConfirmed =
                    await PageDialogService.DisplayAlertAsync(AppResources.LeaveTitle, AppResources.LeaveAgreementConfirmation, AppResources.YesButton, AppResources.NoButton);
                
                if (!isConfirmed) return;

                await RunSafe(DisagreeAgreement());
            });

            // Counter flow: clears IsWaitingAndDefault before opening CounterAgreementPage with
            // the summary.
            OnCounterCommand = new DelegateCommand(async () =>
            {
                if (IsBusy) return;
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                 });
                var navigationParam = new NavigationParameters
                {
                    { "Agreement", Agreement }
                };

                IsWaitingAndDefault = false;
                await NavigationService.NavigateAsync("CounterAgreementPage", navigationParam);
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            });
            
            // The discussion page receives the first discussion board of the loaded details, or
            // null when there are none or the list is null.
            OnDiscussionBoardCommand = new DelegateCommand(async () =>
            {
                if (IsBusy) return;
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });
                
                var navigationParam = new NavigationParameters
                {
                    { "Agreement", Agreement },
                    { "AgreementDetails", AgreementDetails },
                    { "DiscussionBoard", AgreementDetails?.DiscussionBoards?.FirstOrDefault() }
                };

                await NavigationService.NavigateAsync("DiscussionBoardPage", navigationParam);
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            });
            
            OnTimeSheetCommand = new DelegateCommand(async () =>
            {
                if (IsBusy) return;
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });
                
                var navigationParam = new NavigationParameters
                {
                    { "Agreement", Agreement }
                };

                await NavigationService.NavigateAsync("AgreementTimesheetPage", navigationParam);
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            });

            OnLoadAgreementDetailsCommand = new DelegateCommand(async () =>
            {
                await RunSafe(LoadAgreementDetails());
            });
            
            // Besides toggling IsBusy, this shows the loading overlay while HistoryDetailsPage is
            // being opened and hides it afterwards.
            OnUserAgreementsHistoryDetailsCommand = new DelegateCommand(async () =>
            {
                if (IsBusy) return;
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                    AcrPageDialog.ShowLoading();
                });
            
                var navigationParam = new NavigationParameters
                {
                    { "Agreement", Agreement }
                };
            
                await NavigationService.NavigateAsync("HistoryDetailsPage", navigationParam);
            
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                    AcrPageDialog.HideLoading();
                });
            });

            // Publishing needs at least two members: with a member list of one entry the error
            // alert is shown and nothing is posted, while a null member list skips the check.
            OnPublishCommand = new DelegateCommand(async () =>
            {
                if (IsBusy) return;

                if (AgreementDetails.Members != null && AgreementDetails.Members.Count < 2)
                {
                    await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.AgreementCanvasPublishError, AppResources.OkAlertButton);
                    return;
                }
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });
                
                // IsBusy is set on the main thread and then PublishAgreement checks IsBusy itself,
                // so whether it proceeds depends on when the queued update has run.
                await RunSafe(PublishAgreement());
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            });
            
            // Flips between the two segments; the selected tab text is not read here.
            OnSegmentControlClickedCommand = new DelegateCommand(() =>
            {
                IsAgreementsDetailsActive = !IsAgreementsDetailsActive;
            });
            
            // Each tap builds a preview request and navigates to the page named by the tapped
            // attachment.
            OnAttachmentItemTappedCommand = new DelegateCommand<Attachment>(async (attachment) => await HandleAttachmentItemTapped(attachment));
        }

        /// <summary>
        /// Copies the tapped attachment's fields plus the agreement's Id and Name into an
        /// AttachmentGetResponse and sends it as AttachmentPreview to the page named in
        /// attachment.NavPage. Place previews first require location permission through
        /// GetMapPreview and are skipped when it is refused. Any exception, for example from a null
        /// NavPage or Agreement, is reported to Crashes and swallowed, so the tap then does
        /// nothing.
        /// </summary>
        private async Task HandleAttachmentItemTapped(Attachment attachment)
        {
            try {
                var currentResource = new AttachmentGetResponse
                {
                    Id = attachment.Id,
                    Type = attachment.Type,
                    Name = attachment.Name,
                    Text = attachment.Text,
                    Path = attachment.Path,
                    AgreementId = Agreement.Id,
                    AgreementName = Agreement.Name
                };
            
                var navigationParam = new NavigationParameters
                {
                    {"AttachmentPreview", currentResource}
                };

                if (attachment.NavPage.Equals("PlacePreviewPage"))
                {
                    var granted = await GetMapPreview();
                    
                    if(granted)
                        await NavigationService.NavigateAsync(attachment.NavPage, navigationParam);
                }
                else
                    await NavigationService.NavigateAsync(attachment.NavPage, navigationParam);
            } catch (Exception e) {
                Crashes.TrackError(e);
            }
        }
        
        /// <summary>
        /// Returns true only when LocationWhenInUse permission ends up granted; it asks the user
        /// only when the current status is not already granted. A refusal shows an alert and
        /// returns false, and an exception is reported and also yields false.
        /// </summary>
        private async Task<bool> GetMapPreview()
        {
            try {
                
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted) {
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }

                if (status == PermissionStatus.Granted) {
                    return true;
                }

                if (status != PermissionStatus.Granted) {
                    await PageDialogService.DisplayAlertAsync("Location Denied", "Can not continue, try again.",
                        "OK");
                    return false;
                }

            } catch (Exception e) {
                Crashes.TrackError(e);
            }

            return false;
        }
     
        /// <summary>
        /// Posts the leave request for the current agreement. On success it clears both waiting
        /// flags and pops this page; on failure it shows a three-second toast and stays.
        /// </summary>
        private async Task DisagreeAgreement()
        {
            if (IsBusy) return;

            var agreementResponse = await _apiManager.PostDisagreeAgreement(Agreement.Id);

            var response = await agreementResponse.Content.ReadAsStringAsync();

            if (agreementResponse.IsSuccessStatusCode)
            {
                IsWaitingAndDefault = false;
                IsWaitingAndCreator = false;
                
                await NavigationService.GoBackAsync();
            }
            else
            {
                AcrPageDialog.Toast(AppResources.AgreementDetailsDisagreeError, TimeSpan.FromSeconds(3));
            }
        }

        /// <summary>
        /// Same flow as DisagreeAgreement but against the suspend endpoint and with the suspend
        /// error toast; on success the page is popped.
        /// </summary>
        private async Task SuspendAgreement()
        {
            if (IsBusy) return;

            var agreementResponse = await _apiManager.PostSuspendAgreement(Agreement.Id);

            var response = await agreementResponse.Content.ReadAsStringAsync();

            if (agreementResponse.IsSuccessStatusCode)
            {
                IsWaitingAndDefault = false;
                IsWaitingAndCreator = false;
                
                await NavigationService.GoBackAsync();
            }
            else
            {
                AcrPageDialog.Toast(AppResources.AgreementDetailsSuspendError, TimeSpan.FromSeconds(3));
            }
        }
        
        /// <summary>
        /// Posts the agree request. Success clears the waiting flags and opens AgreedAgreementPage
        /// with the loaded details. Any 4xx status is treated as a missing signature: an alert is
        /// shown and EditSignaturePage opens with HasSignature set to false. Any other failure,
        /// such as a 5xx, only shows a toast. When this page is later navigated to with a Signature
        /// parameter, OnNavigatedTo runs OnAgreeCommand again, which repeats the confirmation
        /// dialog.
        /// </summary>
        private async Task AgreeToAgreement()
        {
            if (IsBusy) return;

            var agreementResponse = await _apiManager.PostAgreeAgreement(Agreement.Id);

            var response = await agreementResponse.Content.ReadAsStringAsync();

            if (agreementResponse.IsSuccessStatusCode)
            {
                IsWaitingAndDefault = false;
                IsWaitingAndCreator = false;

                var navigationParam = new NavigationParameters {
                    {"AgreementDetails", AgreementDetails}
                };
                
                await NavigationService.NavigateAsync("AgreedAgreementPage", navigationParam);
            }
            else if ((int)agreementResponse.StatusCode >= 400 && (int)agreementResponse.StatusCode < 500)
            {
                // The 4xx branch is chosen by the status code range alone; the response body read
                // above is not inspected.
                await PageDialogService.DisplayAlertAsync(AppResources.AgreementDetailsAgreeSignatureErrorTitle, AppResources.AgreementDetailsAgreeMissingSignatureError, AppResources.OkAlertButton);
                    
                
                var navigationParam = new NavigationParameters {
                    {"HasSignature", false}
                };
                
                await NavigationService.NavigateAsync("EditSignaturePage", navigationParam);
            }
            else
            {
                AcrPageDialog.Toast(AppResources.AgreementDetailsAgreeError, TimeSpan.FromSeconds(3));
            }
        }
        
        /// <summary>
        /// Fetches and applies the agreement details. It has no IsBusy guard and requires Agreement
        /// to be set. On success the steps run in a fixed order: store the details, compute the
        /// list heights, select the members who have responsibilities, decide ownership, rebuild
        /// add-ons, then set status. A non-success response only shows a toast and leaves every
        /// property as it was.
        /// </summary>
        private async Task LoadAgreementDetails()
        {
            var agreementResponse = await _apiManager.GetAgreement(Agreement.Id);

            var response = await agreementResponse.Content.ReadAsStringAsync();

            if (agreementResponse.IsSuccessStatusCode)
            {
                // Deserialization runs on a worker thread, and the assignment resumes after the
                // await so the PropertyChanged events fire from the awaiting context.
                var deserializedContent = await Task.Run(() => JsonConvert.DeserializeObject<UserAgreementDetailsGetResponse>(response));
                AgreementDetails = deserializedContent;

                AttachmentHasNoData = AgreementDetails.Attachments.Count > 0;
                
                // Rounds the member count up to whole pairs and gives each pair 190 units. For
                // example, 5 members give (5 + 1) / 2 * 190 = 570 and 4 members give 4 / 2 * 190 =
                // 380; both branches compute the same integer ceiling.
                if (AgreementDetails.Members.Count % 2 != 0)
                {
                    FlowListHeight = (AgreementDetails.Members.Count + 1) / 2 * 190;
                }
                else
                {
                    FlowListHeight = AgreementDetails.Members.Count / 2 * 190;
                }

                // Only members with at least one responsibility are listed, so the
                // responsibilities heights below are based on this filtered list, not on all
                // members.
                ResponsibilitiesMembersList = new ObservableCollection<Member>(AgreementDetails.Members.Where(temp => temp.Responsibilities.Count > 0).ToList());

                // True when every member has a non-empty signature; an empty member list compares
                // 0 with 0 and also shows the text.
                if (AgreementDetails.Members?.Count(pro => !string.IsNullOrEmpty(pro.Signature)) == AgreementDetails.Members?.Count)
                    ShowSignatureText = true;
                else ShowSignatureText = false;
                
                // Averages the members' own ResponsibilitiesListHeight with integer division, then
                // scales by the number of pairs. For example, heights of 100, 150 and 200 give 450
                // / 3 = 150, and 3 members give (3 + 1) / 2 * 150 = 300. The count check avoids
                // dividing by zero, so an empty list ends with a height of 0.
                int total = 0;
                foreach (var item in ResponsibilitiesMembersList)   
                {
                    total += item.ResponsibilitiesListHeight;
                }

                if (ResponsibilitiesMembersList.Count != 0) {
                    total /= ResponsibilitiesMembersList.Count;
                }

                if (ResponsibilitiesMembersList.Count % 2 != 0)
                {
                    ResponsibilitiesListHeight = (ResponsibilitiesMembersList.Count + 1) / 2 * total;
                }
                else
                {
                    ResponsibilitiesListHeight = ResponsibilitiesMembersList.Count / 2 * total;
                }

                // Ownership comes from comparing the creator's user id with the signed-in user id
                // in Settings; only a match changes IsOwner. Outside create mode a match also
                // restores the Edit button and editing rights.
                if (AgreementDetails.Creator.UserId.Equals(Settings.UserId))
                {
                    IsOwner = true;

                    if (!IsCreateAgreement)
                    {
                        EditButtonText = AppResources.EditButton;
                        CanEdit = true;
                    }
                }

                // LoadAddOns is async void, so it returns at its first await and finishes later;
                // SetAgreementStatus does not read AddOnsList, so it runs at once without waiting.
                LoadAddOns();
                
                // Must run after IsOwner and CanEdit are set above, because the Waiting and
                // Countered cases read IsMember, CanEdit and IsOwner.
                SetAgreementStatus();
            }
            else
            {
                
                AcrPageDialog.Toast(AppResources.AgreementDetailsLoadError, TimeSpan.FromSeconds(3));
            }
        }

        /// <summary>
        /// Maps the numeric status onto the badge text, badge and text colours and the action
        /// flags. Each case sets only the properties it names, and the Active and Expired cases
        /// remove the Edit button and editing rights even for the owner.
        /// </summary>
        private void SetAgreementStatus()
        {
            switch (AgreementDetails.Status)
            {
                case (int)AgreementStatus.Active:
                    StatusOfAgreement = "ACTIVE";
                    StatusColor = Color.FromHex("#2CB34B");
                    StatusTextColor = Color.White;

                    EditButtonText = "";
                    CanEdit = false;
                    break;
                // Waiting: whether the user may leave is copied from IsMember, and a user whose
                // own status is Created gets creator or default waiting actions depending on
                // CanEdit.
                case (int)AgreementStatus.Waiting:
                    StatusOfAgreement = "WAITING";
                    IsMemberAndCanLeave = IsMember;
                    
                    StatusColor = Color.FromHex("#FCB116");
                    StatusTextColor = Color.FromHex("#1E3358");

                    // Requires the signed-in user to appear in Members; First throws when no
                    // member matches, which stops the rest of this case.
                    var currentMember = AgreementDetails.Members.First(x => x.UserId.Equals(Settings.UserId));
                    
                    if (currentMember.UserAgreementStatus.Equals((int)AgreementUserStatus.Created))
                    {
                        if(CanEdit)
                            IsWaitingAndCreator = true;
                        else
                            IsWaitingAndDefault = true;
                    }

                    // Clearing the suspended flag brings the bars back and lets IsMember follow
                    // ownership again.
                    IsSuspended = false;
                    break;
                case (int)AgreementStatus.Expired:
                    StatusOfAgreement = "EXPIRED";
                    StatusColor = Color.Gray;
                    StatusTextColor = Color.White;
                    
                    EditButtonText = "";
                    CanEdit = false;
                    break;
                case (int)AgreementStatus.Countered:
                    StatusOfAgreement = "COUNTERED";
                    StatusColor = Color.FromHex("#BF5563");
                    StatusTextColor = Color.White;
                    
                    // Only creator can publish, also part of counter...
                    IsAvailableToPublish = IsOwner;
                    
                    break;
                // Setting IsSuspended hides the bars and makes IsMember false through the setter's
                // notifications.
                case (int)AgreementStatus.Suspended:
                    StatusOfAgreement = "SUSPENDED";
                    StatusColor = Color.FromHex("#BF5563");
                    StatusTextColor = Color.White;
                    
                    IsSuspended = true;
                    break;
                default: // New and Draft
                    StatusOfAgreement = "DRAFTED";
                    // Draft-like agreements can be published by any viewer of this page, because
                    // IsAvailableToPublish is not tied to IsOwner in this case, unlike the
                    // Countered case; StatusTextColor keeps whatever value it had before.
                    IsMemberAndCanLeave = IsMember;
                    
                    StatusColor = Color.Gray;
                    IsAvailableToPublish = true;
                    break;
            }
        }
        
        /// <summary>
        /// Rebuilds AddOnsList from the loaded add-ons. For each add-on it adds a title row
        /// carrying the add-on name, parses its Answers JSON into a RootComponent, and appends
        /// every input with a non-null Result taken from the first column of the first row of each
        /// page. An exception is reported to Crashes and ends the loop, leaving the rows added so
        /// far in the list.
        /// </summary>
        private async void LoadAddOns()
        {
            try
            {
                // A new collection replaces the old one so the view rebinds once instead of
                // receiving a Clear followed by many Add events.
                AddOnsList = new ObservableCollection<Input>();

                foreach (var item in AgreementDetails.Addons)
                {
                    // Title rows are marked by the title sub-type name, so the view can style them
                    // apart from answer rows.
                    AddOnsList.Add(new Input {Type = AddOnSubType.title.ToString(), Result = item.Name});

                    // Answers is stored as escaped JSON text; it is unescaped before parsing, and
                    // parsing runs on a worker thread.
                    var root = await Task.Run(() => JsonConvert.DeserializeObject<RootComponent>(item.Answers.ToUnescapedJson()));

                    for (var i = 0; i < root.Pages.Count; i++)
                    {
                        // Only the first row's first column of each page contributes; other rows
                        // and columns in the structure are ignored.
                        var answers = root.Pages[i].Rows?.First().Columns?.First().Inputs;
                        using (var enumerator = answers.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                var currentAnswer = enumerator.Current;
                                // Inputs without a Result are treated as unanswered and are left
                                // out of the list.
                                if (currentAnswer.Result != null)
                                {
                                    if (currentAnswer.Result.ToString().Length > 2)
                                    {
                                        var result = currentAnswer.Result.ToString().Remove(0, 0)
                                            .Remove(currentAnswer.Result.ToString().Length - 2, 0);
                                        currentAnswer.Result = result;
                                    }
                                
                                    AddOnsList.Add(currentAnswer);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Posts the publish request. On success it shows a toast, hides the publish action and
        /// reloads the details through OnLoadAgreementDetailsCommand so the new status and flags
        /// are applied. A failed status only shows the error toast, and exceptions are reported to
        /// Crashes.
        /// </summary>
        private async Task PublishAgreement()
        {
            try
            {
                if (IsBusy) return;
                
                var agreementPublishResponse = await _apiManager.PostPublishAgreement(Agreement.Id);

                var response = await agreementPublishResponse.Content.ReadAsStringAsync();

                if (agreementPublishResponse.IsSuccessStatusCode)
                {

                    AcrPageDialog.Toast(AppResources.AgreementCanvasPublishSuccess, TimeSpan.FromSeconds(3));
                    // Cleared before the reload so the publish button disappears immediately;
                    // SetAgreementStatus may set it again depending on the new status.
                    IsAvailableToPublish = false;
                    OnLoadAgreementDetailsCommand.Execute();
                }
                else
                {
                    AcrPageDialog.Toast(AppResources.AgreementCanvasPublishError, TimeSpan.FromSeconds(3));
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }
        
        /// <summary>
        /// Required by INavigatedAware; leaving the page needs no cleanup here.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Handles parameters in a fixed order. Agreement stores the summary and drops editing
        /// rights for non-owners. CreateAgreement, if also present, replaces that summary and
        /// enters create mode with a Save button. Signature immediately reruns the agree flow.
        /// Unless LoadAgreement is passed, the details are reloaded on each arrival.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Agreement"))
            {
                // The as cast yields null for a value of another type, and the next line then
                // dereferences it, so callers must pass an AgreementGetResponse.
                Agreement = parameters["Agreement"] as AgreementGetResponse;
                
                if(!Agreement.IsOwner)
                    CanEdit = false;
            }

            if (parameters.ContainsKey("CreateAgreement"))
            {
                Agreement = parameters["CreateAgreement"] as AgreementGetResponse;
                
                // Create mode hides the bars and the suspend action, and the Save text makes the
                // edit command leave create mode on its next run.
                IsCreateAgreement = true;
                EditButtonText = AppResources.SaveButton;
            }
            
            // Passing Signature starts OnAgreeCommand, which asks for confirmation again before
            // posting the agree request.
            if (parameters.ContainsKey("Signature"))
            {
                if (OnAgreeCommand.CanExecute())
                {
                    OnAgreeCommand.Execute();
                }
            }
            
            // The LoadAgreement key works as an opt-out: its presence skips the reload, whatever
            // its value.
            if (!parameters.ContainsKey("LoadAgreement"))
            {
                if (OnLoadAgreementDetailsCommand.CanExecute())
                    OnLoadAgreementDetailsCommand.Execute();
            }
        }
    }
}
