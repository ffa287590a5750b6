/*
 * Lists an agreement's attachments in pages and opens a preview when one is tapped. OnNavigatedTo
 * stores the agreement and runs OnLoadAttachmentsCommand, which reloads from page 1.
 * LoadMoreDataCommand fetches the next page and appends it while _canLoadMore holds.
 * LoadAttachments sets _pageNumber and _canLoadMore, and both load paths share them. A tap
 * navigates to the page named by the item's NavPage, checking location permission first for place
 * previews, and the toolbar action re-sorts the loaded list by type.
 */
using System.Net.Http;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;
using JalreVo.ViewModels;

namespace JalreVo.ViewModels.AddOnAttachmentPagesViewModel
{
    public class BriefCasePageViewModel : BaseListViewModel<AttachmentGetResponse>, INavigatedAware
    {
        AgreementGetResponse agreement;
        public AgreementGetResponse Agreement
        {
            get => agreement;
            set => SetProperty(ref agreement, value);
        }
        DelegateCommand onLoadAttachmentsCommand;

        public DelegateCommand OnLoadAttachmentsCommand
        {
            get => onLoadAttachmentsCommand;
            set => SetProperty(ref onLoadAttachmentsCommand, value);
        }
        DelegateCommand<AttachmentGetResponse> onItemTappedCommand;

        public DelegateCommand<AttachmentGetResponse> OnItemTappedCommand
        {
            get => onItemTappedCommand;
            set => SetProperty(ref onItemTappedCommand, value);
        }

        /// <summary>
        /// Last page requested: a full load resets it to 1, and each load-more increments it before
        /// requesting.
        /// </summary>
        public int _pageNumber;
        /// <summary>
        /// Turns false when a page returns fewer than 20 items, which blocks further load-more
        /// requests until a full reload.
        /// </summary>
        public bool _canLoadMore = true;
        bool isLoadingInfinite;

        public bool IsLoadingInfinite
        {
            get => isLoadingInfinite;
            set
            {
                if (isLoadingInfinite == value)
                    return;
                isLoadingInfinite = value;
                RaisePropertyChanged(nameof(IsLoadingInfinite));
            }
        }
        DelegateCommand _loadMoreCommand;

        public DelegateCommand LoadMoreDataCommand
        {
            get => _loadMoreCommand;
            set => SetProperty(ref _loadMoreCommand, value);
        }


        public BriefCasePageViewModel(INavigationService navigationService, IApiManager apiManager,
         IUserDialogs userDialogs, IPageDialogService pageDialog) : base(navigationService, apiManager, userDialogs, pageDialog)
        {
            Analytics.TrackEvent("User Navigated to Suitcase Page");
            OnLoadAttachmentsCommand = new DelegateCommand(async () => await RunSafe(LoadAttachments(), false, null));
            OnItemTappedCommand = new DelegateCommand<AttachmentGetResponse>(async (AttachmentGetResponse agreement) => await HandleItemTapped(agreement));
            LoadMoreDataCommand = new DelegateCommand(async () =>
            {
                // IsLoadingInfinite is true only while the next-page request runs, so bindings can
                // show that more data is loading.
                IsLoadingInfinite = true;
                await RunSafe(LoadAttachments(true), false, null);
                IsLoadingInfinite = false;
            });

        }

        private async Task HandleItemTapped(AttachmentGetResponse agreement)
        {
            NavigationParameters navigationParam = new NavigationParameters { { "AttachmentPreview", agreement } };
            // Place previews need location permission; if GetMapPreview returns false, the tap
            // does nothing more.
            if (agreement.NavPage.Equals("PlacePreviewPage"))
            {
                var mapPreview = await GetMapPreview();
                if (mapPreview)
                {
                    await NavigationService.NavigateAsync(agreement.NavPage, navigationParam);
                }
            }
            else
            {
                await NavigationService.NavigateAsync(agreement.NavPage, navigationParam);
            }
        }

        private async Task<bool> GetMapPreview()
        {
            try
            {
                // Checks first and asks only when not yet granted, so a user who already allowed
                // location sees no prompt.
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }

                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
                else if (status != PermissionStatus.Granted)
                {
                    await PageDialogService.DisplayAlertAsync("Location Denied", "Can not continue, try again.", "OK");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // Reached only after a caught exception, which is logged, and the tap is then treated
            // as denied.
            return false;
        }

        private async Task LoadAttachments(bool loadMore = false)
        {
            try
            {
                // A load-more after the last short page returns at once, before the request and
                // before HasNoData is updated.
                if (loadMore && !_canLoadMore)
                    return;
                // Page numbers start at 1: a full load asks for page 1, and successive load-mores
                // ask for 2, 3 and so on.
                if (loadMore)
                    _pageNumber++;
                else
                    _pageNumber = 1;

                // Asks for pages of 21 items, while the check below keeps loading possible as long
                // as a page returns at least 20.
                var attachmentsResponse = await _apiManager.GetAgreementAttachments(Agreement.Id, _pageNumber, 21);
                var response = await attachmentsResponse.Content.ReadAsStringAsync();

                if (attachmentsResponse.IsSuccessStatusCode)
                {
                    // Deserialization runs on the thread pool through Task.Run, off the calling
                    // thread.
                    var agreements = await Task.Run(() =>
                    {
                        var agreementsResult = JsonConvert.DeserializeObject<List<AttachmentGetResponse>>(response);
                        return agreementsResult;
                    });

                    // E.g. 21 items give true, 12 give false, and a null result gives false.
                    _canLoadMore = agreements != null && !(agreements.Count < 20);
                    // Load-more appends to the existing collection; a full load replaces it, so
                    // earlier pages are dropped.
                    if (loadMore)
                    {
                        foreach (var item in agreements)
                        {
                            Data.Add(item);
                        }
                    }
                    else
                        Data = new ObservableCollection<AttachmentGetResponse>(agreements);

                    // DataCopy is refreshed after every successful load, full or appended.
                    DataCopy = Data;
                }
                else
                {
                    // A failed status leaves the loaded list as it was and only shows a toast.
                    AcrPageDialog.Toast(AppResources.AttachmentsLoadError, TimeSpan.FromSeconds(3));
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // Runs after success, failure or a caught exception; only the early load-more return
            // above skips it.
            HasNoData = Data == null || Data.Count == 0;
        }

        public override async void OnToolBarItemSelected(string toolbarItem)
        {
            // Only the sort option reorders the list; null or the cancel text leaves it unchanged.
            var selection = await PageDialogService.DisplayActionSheetAsync(null, AppResources.CancelAlertTitle, null, AppResources.AttachmentListSortByType);
            if (selection == null)
                return;
            if (selection.Equals(AppResources.AttachmentListSortByType))
            {
                // OrderBy is stable, so items of the same Type keep their loaded order in the new
                // collection.
                var sortedByType = Data?.OrderBy(temp => temp.Type);
                Data = new ObservableCollection<AttachmentGetResponse>(sortedByType);
            }
        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Agreement"))
            {
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }

            // Runs on every arrival at this page, including the return from a preview, so the list
            // reloads from page 1 and a deleted attachment no longer shows.
            if (OnLoadAttachmentsCommand.CanExecute())
                OnLoadAttachmentsCommand.Execute();
        }
    }
}
