/*
 * Drives a form for an agreement: a JSON component tree, from a template or saved answers, is
 * split into pages of Input definitions, and LoadData turns each Input into display rows keyed by
 * a sub-type parsed from its type string. Commands edit those rows in place, and the member and
 * place pickers answer through OnNavigatedTo. Save steps through the pages and, on the last,
 * copies row data back into each Input.Result, validates, uploads pending pictures, serializes the
 * tree and posts it. Picker flags, anchor rows, the current page and the colour cursor link the
 * call that opens a picker to the call that handles its result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.FileUploader.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Settings;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Helpers.AddOnStyleHelpers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;
using JalreVo.Views;
using Xamarin.Essentials;
using System.IO;
using System.Threading.Tasks;
using System.Net.Http;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// Prism calls OnNavigatedTo whenever navigation to this page carries parameters, so one method
    /// both builds the form and receives the Member and Location results handled at its end.
    /// </summary>
    internal class AddOnPageViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Sum of StockQuantity over the member rows CalculateChart last read, reset to zero at the
        /// start of each calculation; shares 60 and 40 give 100.
        /// </summary>
        private int _actualChartTotal;

        public int ActualChartTotal
        {
            get => _actualChartTotal;
            set => SetProperty(ref _actualChartTotal, value);
        }

        /// <summary>
        /// The four add commands differ only in which isFrom flags they set before OnAddMember
        /// opens the picker, and those flags later decide what kind of row the chosen member
        /// becomes.
        /// </summary>
        public DelegateCommand<AddOnInput> AddMemberCommand { get; set; }
        public DelegateCommand<AddOnInput> AddParticipationMemberCommand { get; set; }
        public DelegateCommand<AddOnInput> AddIdeaMemberCommand { get; set; }
        public DelegateCommand<AddOnInput> AddSpitballMemberCommand { get; set; }
        public DelegateCommand<AddOnInput> DeleteMemberCommand { get; set; }
        public DelegateCommand<AddOnInput> CalculateChartCommand { get; set; }

        /// <summary>
        /// UserId to colour map filled only by EditFormSpitballMembers; Dictionary.Add throws
        /// ArgumentException if the same UserId is loaded twice.
        /// </summary>
        private Dictionary<string, Color> _memberColors = new Dictionary<string, Color>();
        public Dictionary<string, Color> MemberColors { 
            get { return _memberColors; }
            set { SetProperty(ref _memberColors, value); }
        }

        /// <summary>
        /// Palette cursor for GetNextMemberColor: the last colour handed out, or Color.Default to
        /// restart at the palette's first entry.
        /// </summary>
        public Color _lastColorSelected = Color.Default;

        /// <summary>
        /// Rows of the page on screen. Most writers point it at the page's own collection so edits
        /// made through AddonsPageList show; LoadData briefly assigns copies while it loops.
        /// </summary>
        private ObservableCollection<AddOnInput> _addOnList = new ObservableCollection<AddOnInput>();
        public ObservableCollection<AddOnInput> AddOnList
        {
            get => _addOnList;
            set => SetProperty(ref _addOnList, value);
        }
        /// <summary>
        /// Set by the OnAddMember entry points and read in AddMemberSelected after the picker
        /// answers; one or none of the three is true, none meaning a plain member list.
        /// </summary>
        private bool isFromParticipation = false;
        private bool isFromIdea = false;
        private bool isFromSpitball = false;
        /// <summary>
        /// How many agreement members were already on the page when the picker opened;
        /// AddMemberSelected uses it to place the new deliverables page and to give the full share
        /// only to the first member. Example: 5 agreement members with 2 already listed leaves 3 to
        /// pick and sets this to 2.
        /// </summary>
        private int amountOfMembers;

        public IFileUploader FileUploader;
        public IMedia MediaService;

        /// <summary>
        /// The returned member becomes a memberEditParticipation row inserted above this add row,
        /// which stays on the page.
        /// </summary>
        void OnAddMemberParticipation(AddOnInput input)
        {
            isFromParticipation = true;
            isFromIdea = false;
            isFromSpitball = false;
            OnAddMember(input);
        }
        /// <summary>
        /// The returned member gets a row on this page plus its own deliverables page and a chart
        /// entry.
        /// </summary>
        void OnAddMemberSpitball(AddOnInput input)
        {
            isFromSpitball = true;
            isFromParticipation = false;
            isFromIdea = false;
            OnAddMember(input);
        }

        /// <summary>
        /// The idea path checks IsBusy here as well, and OnAddMember then excludes members who
        /// already have an ideaListWithMember row.
        /// </summary>
        void OnAddMemberIdea (AddOnInput input)
        {
            if(IsBusy)
                return;

            isFromIdea = true;
            isFromParticipation = false;
            isFromSpitball = false;
            OnAddMember(input);
        }

        /// <summary>
        /// All flags cleared, so the picked member becomes a memberList row that takes the place of
        /// this addMember placeholder.
        /// </summary>
        void OnAddMemberGeneral(AddOnInput input)
        {
            isFromParticipation = false;
            isFromIdea = false;
            isFromSpitball = false;
            OnAddMember(input);
        }

        /// <summary>
        /// Builds the list of agreement members not yet on the page and opens SelectMemberPage with
        /// it under the MemberList key; the choice arrives later through OnNavigatedTo, which
        /// relies on the flags, anchors and CurrentPage set here. IsBusy blocks a second tap until
        /// the navigation call completes.
        /// </summary>
        private async void OnAddMember(AddOnInput input)
        {
            if( IsBusy )
                return;

            IsBusy = true;
            IEnumerable<object> memberListAdded = new List<object>();

            // Both anchors take the tapped row: AddMemberSelected inserts the new row in front of
            // it, and the general path then removes it.
            if(!isFromIdea)
            {
                lastAddMemberInputSelected = input;
                lastSpitballInputSelected = input;

                // Collects Member objects from every kind of member row on the page, so one member
                // cannot be offered again whether listed as plain, participation or spitball.
                memberListAdded = AddonsPageList[input.Step].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberList || prop.SubType == AddOnSubType.memberEditParticipation || prop.SubType == AddOnSubType.memberSpitballList).Select(prop => prop.Data);
            }
            else if( isFromIdea )
            {
                lastIdeaInputSelected = input;
                // Idea rows hold an IdeaMemberModel, so the member to exclude is its Author.
                memberListAdded = AddonsPageList[input.Step].AddOnList.Where(prop => prop.SubType == AddOnSubType.ideaListWithMember).Select(prop => (prop.Data as IdeaMemberModel).Author);
            }

            List<Models.Requests.Member> MemberList = new List<Models.Requests.Member>();

            foreach ( var item in AgreementDetails.Members )
            {
                // Matched by UserId; the as-cast with ?. turns non-Member data into null, which
                // never matches. Members kept here are the ones the picker offers.
                if(memberListAdded.Where(prop => (prop as Models.Requests.Member)?.UserId == item.UserId).Count() == 0 )
                    MemberList.Add(item);
            }
            

            //Guardar los que ya se han añadido para que no se muestran más
            amountOfMembers = AgreementDetails.Members.Count() - MemberList.Count();

            // Recorded so AddMemberSelected, which runs on a later navigation, works on the page
            // the tap came from.
            CurrentPage = input.Step;
            var navigationParam = new NavigationParameters();
            navigationParam.Add("MemberList", (object)MemberList);            
            await NavigationService.NavigateAsync("SelectMemberPage", navigationParam);
            IsBusy = false;
        }

        /// <summary>
        /// Rows the last add tap came from; they serve as insertion points once the chosen member
        /// arrives.
        /// </summary>
        AddOnInput lastAddMemberInputSelected;
        AddOnInput lastIdeaInputSelected;
        AddOnInput lastSpitballInputSelected;


        /// <summary>
        /// Handles the member chosen in SelectMemberPage. Every picked member takes the next
        /// palette colour first; which rows and pages are then created depends on the isFrom flags
        /// left by the OnAddMember entry point.
        /// </summary>
        private async void AddMemberSelected (Models.Requests.Member member)
        {
            member.Color = GetNextMemberColor();

            if (!isFromIdea && !isFromSpitball)
            {
                // Inserting at the anchor's index puts the new row directly above the add row:
                // with the add row at index 3, the member lands at 3 and the add row moves to 4.
                AddonsPageList[CurrentPage].AddOnList.Insert(AddonsPageList[CurrentPage].AddOnList.IndexOf(lastAddMemberInputSelected), new AddOnInput()
                {
                    SubType = isFromParticipation ? AddOnSubType.memberEditParticipation : AddOnSubType.memberList,
                    Data = member,
                    Step = CurrentPage
                });
            }

            if( isFromSpitball )
            {
                // Page template for one member's deliverables: a centred DELIVERABLES heading, a
                // memberSpitballList input that will hold the member, and an addTask input.
                var deliverablesPageTemplate = "{\"inputs\":[{\"label\":\"DELIVERABLES\",\"subLabel\":\"\",\"placeholder\":\"\",\"type\":\"simpleText\",\"source\":\"\",\"layout\":\"\",\"required\":false,\"validationRegEx\":\"\",\"options\":[],\"Config\":{\"aligment\":\"center\"}},{\"label\":\"\",\"placeholder\":\"\",\"type\":\"memberSpitballList\",\"source\":\"\",\"layout\":\"\",\"required\":false,\"validationRegEx\":\"\",\"options\":[]},{\"label\":\"ADD TASK\",\"placeholder\":\"\",\"type\":\"addTask\",\"source\":\"\",\"layout\":\"\",\"required\":false,\"validationRegEx\":\"\",\"options\":[]}]}";
                // Parsed off the UI thread into a fresh tree on each call, so no two deliverables
                // pages share Input objects.
                var rootComponent = await Task.Run(() => { return JsonConvert.DeserializeObject<DeliverablesModel>(deliverablesPageTemplate.ToUnescapedJson()); });
                
                // The member's row on the current page goes directly above the spitball add row.
                AddonsPageList[CurrentPage].AddOnList.Insert(AddonsPageList[CurrentPage].AddOnList.IndexOf(lastSpitballInputSelected), new AddOnInput()
                {
                    SubType = AddOnSubType.memberSpitballList,
                    Data = member,
                    Step = CurrentPage
                });

                // The member is serialized into the template's memberSpitballList input;
                // DeleteMember later finds this page by deserializing that Result and comparing
                // UserId, and LoadData turns it back into the row's Member.
                var input = rootComponent.Inputs.Where(prop => prop.Type == AddOnSubType.memberSpitballList.ToString()).First();
                input.Result = JsonConvert.SerializeObject(member);
                // Page 0 holds the member list, so deliverables pages follow it in the order
                // members were added. Example: with 2 members already listed the new page goes to
                // index 3, after pages 1 and 2.
                AddonsPageList.Insert(amountOfMembers + 1, new AddOnPagesList { Inputs = new ObservableCollection<Input>(rootComponent.Inputs) });

                // Insertion shifts every later page, and commands locate their page through each
                // row's Step, so pages and rows are renumbered to their index.
                for(int i = 0; i < AddonsPageList.Count(); i++ )
                {
                    AddonsPageList[i].Step = i;

                    for (int j = 0; j < AddonsPageList[i].AddOnList.Count(); j++)
                        AddonsPageList[i].AddOnList[j].Step = i;
                }

                // LoadData(true) rebuilds the rows of every page except the first and last, so the
                // chart row is added only after it returns. Tasks and shares shown now are written
                // into their inputs first so the rebuild keeps them.
                for (int p = 1; p < AddonsPageList.Count - 1; p++)
                {
                    // EditFormLoadTask reads this serialized list back when LoadData rebuilds the
                    // page.
                    var taskInput = AddonsPageList[p].Inputs.FirstOrDefault(prop => prop.Type == AddOnSubType.addTask.ToString());
                    if (taskInput != null)
                        taskInput.Result = JsonConvert.SerializeObject(AddonsPageList[p].AddOnList.Where(prop => prop.SubType == AddOnSubType.taskList).Select(prop => prop.Data));

                    var chartInput = AddonsPageList[p].Inputs.FirstOrDefault(prop => prop.Type == AddOnSubType.memberChartMultiPage.ToString());
                    if (chartInput != null)
                        chartInput.Result = JsonConvert.SerializeObject(AddonsPageList[p].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberSpitballEditParticipation).Select(prop => prop.Data));
                }
                // Besides rebuilding rows, LoadData resets AddOnList to page 0 and StepSelected to
                // 1.
                await LoadData(true);

                // The chart lives on the second-to-last page; with 5 pages that is index 3.
                int idxPageChart = AddonsPageList.Count - 2;

                // The first member added, when none were listed before, takes the whole 100 share;
                // later members start at 0.
                member.StockQuantity = amountOfMembers < 1 ? 100 : 0;

                var inputCharts = AddonsPageList[idxPageChart].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberChartMultiPage).First();
                
                // Inserting at Count appends, so the chart's member order follows the order
                // members were added.
                AddonsPageList[idxPageChart].AddOnList.Insert(AddonsPageList[idxPageChart].AddOnList.Count, new AddOnInput()
                {
                    SubType = AddOnSubType.memberSpitballEditParticipation,
                    Data = member,
                    Step = idxPageChart

                });

                // The chart input's Result is replaced with the current chart members, so a later
                // LoadData(true) or Save carries the new member.
                var resultInput = AddonsPageList[idxPageChart].Inputs.Where(prop => prop.Type == AddOnSubType.memberChartMultiPage.ToString()).First();

                var membersInputs = AddonsPageList[idxPageChart].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberSpitballEditParticipation).Select(prop => prop.Data);
                resultInput.Result = JsonConvert.SerializeObject(membersInputs);

                // Redraws from the chart page's rows rather than from the on-screen AddOnList.
                CalculateChart(new AddOnInput() { Step = idxPageChart }, AddonsPageList[idxPageChart].AddOnList);
            }

            // Si fuera from spitball le estamos añadiendo despues de LoadData
            if ( !isFromParticipation && !isFromSpitball )
            {
                // On the general path the addMember placeholder the member row replaced is
                // dropped; DeleteMember puts one back when that member is removed.
                AddonsPageList[CurrentPage].AddOnList.Remove(lastAddMemberInputSelected);
            }

        }

        /// <summary>
        /// Removes a member row and, for a spitball member, its deliverables page and chart entry,
        /// then renumbers, returns to the first page, recolours and redraws the chart.
        /// </summary>
        private async void DeleteMember(AddOnInput param)
        {
            // The page must keep at least one memberEditParticipation row: when it holds exactly
            // one, an alert is shown and nothing is removed.
            if (AddonsPageList[param.Step].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberEditParticipation).Count() == 1)
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.ParticipantTryToDeleteAllMembersMessageError, AppResources.OkAlertButton);
                return;
            }
            else
            {
                if (param.SubType == AddOnSubType.memberList)
                {
                    // A plain member row is swapped back for an addMember placeholder at the same
                    // position.
                    AddonsPageList[param.Step].AddOnList.Insert(AddonsPageList[param.Step].AddOnList.IndexOf(param), new AddOnInput()
                    {
                        SubType = AddOnSubType.addMember,
                        Step = param.Step
                    });
                }

                if (param.SubType == AddOnSubType.memberSpitballList)
                {
                    // Candidate deliverables pages are indices 1 to Count-3, leaving out page 0,
                    // the chart page and the last page; 6 pages give indices 1, 2 and 3. ToList
                    // takes a copy, so removing from AddonsPageList inside the loop leaves this
                    // list intact.
                    var memberPages = AddonsPageList.ToList().GetRange(1, AddonsPageList.Count - 3);

                    foreach (var page in memberPages)
                    {
                        // Each deliverables page stores its member as JSON in its
                        // memberSpitballList input, written by AddMemberSelected; the first page
                        // whose UserId matches is removed.
                        var memberInput = page.Inputs.Where(prop => prop.Type == AddOnSubType.memberSpitballList.ToString()).First();
                        var pageMember = JsonConvert.DeserializeObject<Models.Requests.Member>(memberInput.Result.ToString());
                        if (pageMember.UserId.Equals((param.Data as Models.Requests.Member).UserId))
                        {
                            AddonsPageList.Remove(page);
                            break;
                        }
                    }

                    // The spitball row itself sits on page 0; the last row there with a matching
                    // UserId is the one taken off.
                    var spitballMembers = AddonsPageList[0].AddOnList.Where(arg => arg.SubType == AddOnSubType.memberSpitballList);
                    var memberToRemove = new AddOnInput();
                    foreach (var item in spitballMembers)
                    {
                        if ((item.Data as Models.Requests.Member).UserId.Equals((param.Data as Models.Requests.Member).UserId))
                            memberToRemove = item;
                    }

                    if (memberToRemove != null)
                        AddonsPageList[0].AddOnList.Remove(memberToRemove);
                }

                // Removing a page shifts later indices, so page and row Steps are renumbered as in
                // AddMemberSelected.
                for (int i = 0; i < AddonsPageList.Count(); i++)
                {
                    AddonsPageList[i].Step = i;

                    for (int j = 0; j < AddonsPageList[i].AddOnList.Count; j++)
                        AddonsPageList[i].AddOnList[j].Step = i;
                }

                // Taken after the removal, so on a multi-page form it points at the chart page of
                // the shortened list. A single-page form keeps its chart on the member's page.
                int idxPageChart = IsMultiPage ? AddonsPageList.Count - 2 : param.Step;

                if (param.SubType == AddOnSubType.memberSpitballList)
                {
                    // Drops the member's share entry from the chart page and rewrites the chart
                    // input's Result so saving and reloading no longer include it.
                    var chartMembers = AddonsPageList[idxPageChart].AddOnList.Where(arg => arg.SubType == AddOnSubType.memberSpitballEditParticipation);
                    var chartMemberToRemove = new AddOnInput();
                    foreach (var item in chartMembers)
                    {
                        if ((item.Data as Models.Requests.Member).UserId.Equals((param.Data as Models.Requests.Member).UserId))
                            chartMemberToRemove = item;
                    }

                    if (chartMemberToRemove != null)
                        AddonsPageList[idxPageChart].AddOnList.Remove(chartMemberToRemove);

                    var resultInput = AddonsPageList[idxPageChart].Inputs.Where(prop => prop.Type == AddOnSubType.memberChartMultiPage.ToString()).First();
                    var membersInputs = AddonsPageList[idxPageChart].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberSpitballEditParticipation).Select(prop => prop.Data);
                    resultInput.Result = JsonConvert.SerializeObject(membersInputs);
                }

                // Shows page 0 and sets the Next or Done label for it.
                SetAddonPage(0);
                // Recolours member rows on the deleted row's page from the first palette colour,
                // so the remaining colours stay consecutive.
                RecalculateMemberColor(param.Step);
                CalculateChart(new AddOnInput() { Step = idxPageChart }, AddonsPageList[idxPageChart].AddOnList);
            }

            // Spitball rows were already taken off page 0 above; any other kind is removed from
            // its own page here. A refused deletion returned earlier and never reaches this.
            if (param.SubType != AddOnSubType.memberSpitballList)
            {
                AddonsPageList[param.Step].AddOnList.Remove(param);
            }

            // Keeps the step bar in line with a page count that may have dropped by one.
            StepbarPages = AddonsPageList.Count;
        }

        /// <summary>
        /// Turns member rows into ChartData (share, first name, colour) and stores it as the Data
        /// of the page's chart row: memberChartMultiPage on multi-page forms, memberChart
        /// otherwise. Without a list it reads AddOnList, the rows on screen, which is what the
        /// command passes; input.Step only picks the page holding the chart row. Exceptions, such
        /// as a page with no chart row, are reported to App Center and swallowed.
        /// </summary>
        private void CalculateChart(AddOnInput input, ObservableCollection<AddOnInput> graphAddOnList = null)
        {
            try
            {
                var chartData = new ObservableCollection<ChartData>();
                var list = AddOnList;
                if (graphAddOnList != null)
                    list = graphAddOnList;

                ActualChartTotal = 0;

                foreach (var item in list)
                {
                    if (item.SubType == AddOnSubType.memberEditParticipation || item.SubType == AddOnSubType.memberSpitballEditParticipation)
                    {
                        var member = item.Data as Models.Requests.Member;
                        chartData.Add(new ChartData(member.StockQuantity, member.Firstname, member.Color));
                        ActualChartTotal += member.StockQuantity;
                    }
                }

                if (IsMultiPage)
                {
                    AddonsPageList[input.Step].AddOnList.First(prop => prop.SubType == AddOnSubType.memberChartMultiPage).Data = new ObservableCollection<ChartData>(chartData);
                }
                else
                {
                    AddonsPageList[input.Step].AddOnList.First(prop => prop.SubType == AddOnSubType.memberChart).Data = new ObservableCollection<ChartData>(chartData);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Restores saved participants: each Member in the JSON array gets the next colour and a
        /// row of the participation type for this form's layout. Returns true when any member was
        /// loaded, which tells LoadData to leave out the input's own row and not to add the
        /// creator.
        /// </summary>
        private async Task<bool> EditFormLoadMembers(string json, int page)
        {
            string jsonFormatted = json.ToString().Remove(0, 0).Remove(json.ToString().Length - (2), 0);
            var members = await Task.Run(() => { return JsonConvert.DeserializeObject<List<Models.Requests.Member>>(jsonFormatted); });

            if (members != null && members.Count > 0)
            {
                foreach (var member in members)
                {
                    member.Color = GetNextMemberColor();
                    AddOnInput inputMember = new AddOnInput() { SubType = IsMultiPage ? AddOnSubType.memberSpitballEditParticipation : AddOnSubType.memberEditParticipation, Data = member, Step = page };
                    AddonsPageList[page].AddOnList.Add(inputMember);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Restores chart shares onto the chart page at index Count-2, whatever page the input is
        /// on. The colour cursor is reset so chart colours start from the palette's first entry. If
        /// no member has a positive share the first is given 100: shares [0, 0] become [100, 0],
        /// while [0, 30] stay as they are.
        /// </summary>
        private async Task<bool> EditFormSpitballParticipationLoadMembers(string json, int page)
        {
            var members = await Task.Run(() => { return JsonConvert.DeserializeObject<List<Models.Requests.Member>>(json); });
            int idxPageChart = AddonsPageList.Count - 2;
            _lastColorSelected = Color.Default;

            if (members != null && members.Count > 0)
            {
                var hasParticipation = members.Where(arg => arg.StockQuantity > 0).Count() > 0;

                foreach (var member in members)
                {
                    member.Color = GetNextMemberColor();

                    if (!hasParticipation)
                    {
                        member.StockQuantity = 100;
                        hasParticipation = true;
                    }

                    AddOnInput inputMember = new AddOnInput() { SubType = AddOnSubType.memberSpitballEditParticipation, Data = member, Step = idxPageChart };
                    AddonsPageList[idxPageChart].AddOnList.Insert(AddonsPageList[idxPageChart].AddOnList.Count, inputMember);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Restores memberSpitballList rows from saved JSON, appending them and recording each
        /// member's colour by UserId.
        /// </summary>
        private async Task<bool> EditFormSpitballMembers(string json, int page)
        {
            string jsonFormatted = json.ToString().Remove(0, 0).Remove(json.ToString().Length - (2), 0);
            var members = await Task.Run(() => { return JsonConvert.DeserializeObject<List<Models.Requests.Member>>(jsonFormatted); });

            if (members != null && members.Count > 0)
            {
                foreach (var member in members)
                {
                    member.Color = GetNextMemberColor();
                    MemberColors.Add(member.UserId, member.Color);
                    AddOnInput inputMember = new AddOnInput() { SubType = AddOnSubType.memberSpitballList, Data = member, Step = page };
                    AddonsPageList[page].AddOnList.Insert(AddonsPageList[page].AddOnList.Count, inputMember);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds a two-person agreement saved as an AgreementBetweenModel. It needs an addMember
        /// row already on the page, added by an earlier input: the first member takes that row's
        /// place and the second is appended. Returns false when no such row exists, so LoadData
        /// then adds this input as an ordinary row.
        /// </summary>
        private async Task<bool> EditFormAgreementBetween(string json, int page)
        {
            string jsonFormatted = json.ToString().Remove(0, 0).Remove(json.ToString().Length - (2), 0);
            var agreementBetween = await Task.Run(() => { return JsonConvert.DeserializeObject<AgreementBetweenModel>(jsonFormatted); });

            if (agreementBetween != null)
            {
                var addMemberInputs = AddonsPageList[page].AddOnList.Where(prop => prop.SubType == AddOnSubType.addMember);
                if (addMemberInputs != null && addMemberInputs.Count() > 0)
                {
                    var addMemberInput = addMemberInputs.First();

                    var firstMember = new AddOnInput() { SubType = AddOnSubType.memberList, Data = agreementBetween.FirstMember, Step = page };
                    AddonsPageList[page].AddOnList.Insert(AddonsPageList[page].AddOnList.IndexOf(addMemberInput), firstMember);
                    AddonsPageList[page].AddOnList.Remove(addMemberInput);

                    var secondMember = new AddOnInput() { SubType = AddOnSubType.memberList, Data = agreementBetween.SecondMember, Step = page };
                    AddonsPageList[page].AddOnList.Add(secondMember);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cycles through the PieChartColors palette in application resources, which must be a
        /// List&lt;Color&gt;. With a palette [A, B, C]: cursor Default gives A, cursor B gives C,
        /// cursor C wraps to A. A cursor colour missing from the palette has index -1 and so also
        /// yields the first entry.
        /// </summary>
        private Color GetNextMemberColor()
        {
            var colors = (List<Color>)Application.Current.Resources["PieChartColors"];
            Color nextColor;

            if (_lastColorSelected == Color.Default)
            {
                nextColor = colors.First();
            }
            else
            {
                int index = colors.IndexOf(_lastColorSelected);
                if (index + 1 > colors.Count - 1)
                    nextColor = colors.First();
                else
                    nextColor = colors[index + 1];
            }

            _lastColorSelected = nextColor;
            return nextColor;
        }

        /// <summary>
        /// Reassigns colours in row order to the member rows of one page, starting again from the
        /// palette's first colour.
        /// </summary>
        private void RecalculateMemberColor(int page)
        {
            _lastColorSelected = Color.Default;

            foreach (var item in AddonsPageList[page].AddOnList)
            {
                if (item.SubType == AddOnSubType.memberEditParticipation || item.SubType == AddOnSubType.memberSpitballList || item.SubType == AddOnSubType.memberSpitballEditParticipation)
                {
                    (item.Data as Models.Requests.Member).Color = GetNextMemberColor();
                }
            }
        }

        public DelegateCommand LoadDataCommand { get; set; }
        public DelegateCommand OnSaveCommand { get; set; }

        /// <summary>
        /// The component tree behind the form; Save clears its Pages and refills them from the rows
        /// before serializing the whole tree for the post.
        /// </summary>
        private RootComponent _data;
        public RootComponent Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }

        /// <summary>
        /// Supplies the agreement Id for the post in Save and for picture uploads.
        /// </summary>
        private AgreementGetResponse _agreement;
        public AgreementGetResponse Agreement
        {
            get { return _agreement; }
            set { SetProperty(ref _agreement, value); }
        }

        /// <summary>
        /// Members and creator of the agreement, read by LoadData for default rows and by
        /// OnAddMember for the picker's candidates.
        /// </summary>
        private UserAgreementDetailsGetResponse _agreementDetails;
        public UserAgreementDetailsGetResponse AgreementDetails
        {
            get { return _agreementDetails; }
            set { SetProperty(ref _agreementDetails, value); }
        }

        /// <summary>
        /// Name, Icon and Id of the add-on; for an edit it is rebuilt from the saved record in
        /// OnNavigatedTo.
        /// </summary>
        private AddOnsByTypeGetResponse _addOn;
        public AddOnsByTypeGetResponse AddOn
        {
            get { return _addOn; }
            set { SetProperty(ref _addOn, value); }
        }

        /// <summary>
        /// True only after an AddOnEdit navigation; LoadData restores saved agreement-between and
        /// spitball members only when it is set, and saved participants when it is set or pages are
        /// being rebuilt.
        /// </summary>
        public bool _isEditable;

        /// <summary>
        /// True when the tree has more than one page; it selects the multi-page chart and
        /// participation row types.
        /// </summary>
        private bool _isMultiPage = false;
        public bool IsMultiPage
        {
            get => _isMultiPage;
            set => SetProperty(ref _isMultiPage, value);
        }

        /// <summary>
        /// One entry per form page, each holding its Input definitions and the rows built from
        /// them; a row's Step is its page's index here.
        /// </summary>
        private ObservableCollection<AddOnPagesList> _addonPageList = new ObservableCollection<AddOnPagesList>();
        public ObservableCollection<AddOnPagesList> AddonsPageList
        {
            get => _addonPageList;
            set => SetProperty(ref _addonPageList, value);
        }


        /// <summary>
        /// Count for the bottom paging indication bar
        /// </summary>
        private int _stepbarPages;
        public int StepbarPages
        {
            get => _stepbarPages;
            set => SetProperty(ref _stepbarPages, value);
        }

        /// <summary>
        /// Current running step on the bottom paging indication bar
        /// </summary>
        private int _stepSelected;
        public int StepSelected
        {
            get => _stepSelected;
            set => SetProperty(ref _stepSelected, value);
        }

        /// <summary>
        /// Done on the last page, Next elsewhere; a single-page form keeps the initial Done.
        /// </summary>
        private String _progressButton = AppResources.DoneButton;
        public string ProgressButton
        {
            get => _progressButton;
            set => SetProperty(ref _progressButton, value);
        }

        /// <summary>
        /// Pages index to control save and update view
        /// </summary>
        private int _currentPage = 0;
        /// <summary>
        /// Save and SetAddonPage write the backing field directly, so those moves raise no change
        /// notification for CurrentPage; OnAddMember sets it through the property.
        /// </summary>
        public int CurrentPage
        {
            get => _currentPage;
            set => SetProperty(ref _currentPage, value);
        }



        /// <summary>
        /// Wires every command to its handler; image, idea, place and task commands are declared in
        /// their regions below.
        /// </summary>
        public AddOnPageViewModel(INavigationService navigationService,
            IApiManager apiManager,
            IUserDialogs userDialogs,
            IPageDialogService pageDialogService,
            IFileUploader fileUploader,
            IMedia media)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            MediaService = media;
            FileUploader = fileUploader;

            // Executing this command starts LoadData without waiting for it to finish.
            LoadDataCommand = new DelegateCommand(async () => await LoadData());

            OnSaveCommand = new DelegateCommand(async () => await RunSafe(Save()));

            /// Members
            AddMemberCommand = new DelegateCommand<AddOnInput>(OnAddMemberGeneral);
            DeleteMemberCommand = new DelegateCommand<AddOnInput>(DeleteMember);
            CalculateChartCommand = new DelegateCommand<AddOnInput>((input) => { CalculateChart(input); });

            /// Images
            AddImageCommand = new DelegateCommand<AddOnInput>(OpenGallery);

            /// Attach member
            AddParticipationMemberCommand = new DelegateCommand<AddOnInput>(OnAddMemberParticipation);


            DeleteImageCommand = new DelegateCommand<AddOnInput>(DeleteImage);

            /// Add Idea
            AddIdeaCommand = new DelegateCommand<AddOnInput>(AddIdea);
            DeleteIdeaCommand = new DelegateCommand<AddOnInput>(DeleteIdea);

            AddPlaceCommand = new DelegateCommand<AddOnInput>(AddPlace);
            DeletePlaceCommand = new DelegateCommand<AddOnInput>(DeletePlace);

            AddIdeaMemberCommand = new DelegateCommand<AddOnInput>(OnAddMemberIdea);
            AddSpitballMemberCommand = new DelegateCommand<AddOnInput>(OnAddMemberSpitball);

            OnAddTaskCommand = new DelegateCommand<AddOnInput>(AddTask);
            OnDeleteTaskCommand = new DelegateCommand<AddOnInput>(DeleteTask);
        }

        /// <summary>
        /// Before the last page, moves to the next page. On the last page, copies row data into the
        /// matching Input.Result on every page, validates each page in order, uploads pending
        /// pictures, rebuilds Data.Pages and posts the serialized tree; a page that fails
        /// validation stops the save.
        /// </summary>
        async Task Save()
        {
            // Navigation only: nothing is validated or written back until the last page.
            if (_currentPage < AddonsPageList.Count - 1)
            {
                _currentPage++;
                // The page's own rows, so changes made by the commands show on screen.
                AddOnList = AddonsPageList[_currentPage].AddOnList;

                StepSelected = _currentPage + 1;

                // With 3 pages: from page 0 this moves to 1 with StepSelected 2; from page 1 it
                // moves to 2, the last, and the button turns to Done.
                if (_currentPage == AddonsPageList.Count - 1)
                {
                    ProgressButton = AppResources.DoneButton;
                }
            }
            else
            {
                // Rebuilt from scratch on each attempt, so pages added before a failed validation
                // do not pile up.
                Data.Pages.Clear();

                var i = 0;
                while (i < AddonsPageList.Count)
                {
                    ObservableCollection<Input> inputs = AddonsPageList.ElementAt(i).Inputs;

                    // These Results are deferred LINQ queries over the rows; they are only
                    // enumerated when the tree is serialized after the loop, so they reflect the
                    // rows at that moment.
                    var memberAddedList = inputs.Where(prop => prop.Type == AddOnSubType.memberEditParticipation.ToString());
                    if (memberAddedList.Any())
                        memberAddedList.First().Result = AddonsPageList[i].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberEditParticipation).Select(prop => prop.Data); ;


                    var memberAddedChart = inputs.Where(prop => prop.Type == AddOnSubType.memberChartMultiPage.ToString());
                    if (memberAddedChart.Any())
                        memberAddedChart.First().Result = AddonsPageList[i].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberSpitballEditParticipation).Select(prop => prop.Data);

                    var memberAddedSpitball = inputs.Where(prop => prop.Type == AddOnSubType.addSpitballMember.ToString());
                    if (memberAddedSpitball.Count() > 0)
                        memberAddedSpitball.First().Result = AddonsPageList[i].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberSpitballList).Select(prop => prop.Data);

                    /// Parse Members list to Agreement between members
                    var members = AddonsPageList[i].AddOnList.Where(prop => prop.SubType == AddOnSubType.memberList);
                    // Two or more memberList rows become one AgreementBetweenModel of the first
                    // and last, stored on the page's last addMember input. With fewer rows and an
                    // addMember placeholder still showing, that Result is cleared; one member and
                    // no placeholder leaves it as it was.
                    if (members.Count() > 1)
                    {
                        inputs.Last(prop => prop.Type == AddOnSubType.addMember.ToString()).Result = new AgreementBetweenModel(members.First().Data as Models.Requests.Member, members.Last().Data as Models.Requests.Member);
                    }
                    else if (AddonsPageList[i].AddOnList.Where(prop => prop.SubType == AddOnSubType.addMember).Count() > 0)
                    {
                        inputs.Last(prop => prop.Type == AddOnSubType.addMember.ToString()).Result = null;
                    }

                    /// Parse Period frequency
                    var periodFrequency = inputs.Where(prop => prop.Type == AddOnSubType.frequencyPicker.ToString());
                    var periodFrequencyTimeSpan = inputs.Where(prop => prop.Type == AddOnSubType.timespan.ToString());
                    var toggle = inputs.Where(prop => prop.Type == AddOnSubType.togglePicker.ToString());

                    // A location input takes the Data of the first location row, or null when the
                    // place was removed.
                    var location = inputs.Where(prop => prop.Type == AddOnSubType.addLocation.ToString());
                    if (location.Count() > 0)
                    {
                        var selectedLocation = AddonsPageList[i].AddOnList.Where(prop => prop.SubType == AddOnSubType.location)?.Select(prop => prop.Data);
                        if (selectedLocation.Any())
                            location.First().Result = selectedLocation.First();
                        else
                            location.First().Result = null;
                    }

                    
                    var idea = inputs.Where(prop => prop.Type == AddOnSubType.addIdea.ToString());
                    if (idea.Any())
                    {
                        // The addIdea input takes both member headers and single idea rows, while
                        // the ideaManager input below takes only the IdeaMemberModel headers,
                        // whose Ideas lists already contain every idea.
                        idea.First().Result = AddonsPageList[i].AddOnList.Where(prop => prop.SubType == AddOnSubType.ideaListWithMember || prop.SubType == AddOnSubType.ideaList)?.Select(prop => prop.Data);
                    }

                    var task = inputs.Where(prop => prop.Type == AddOnSubType.addTask.ToString());
                    if (task.Any())
                    {
                        task.First().Result = AddonsPageList[i].AddOnList.Where(prop => prop.SubType == AddOnSubType.taskList)?.Select(prop => prop.Data);
                    }


                    var spitball = inputs.Where(prop => prop.Type == AddOnSubType.ideaManager.ToString());
                    if (spitball.Any())
                    {
                        spitball.First().Result = AddonsPageList[i].AddOnList.Where(prop => prop.SubType == AddOnSubType.ideaListWithMember)?.Select(prop => prop.Data);
                    }


                    // Returns on the first failing page with an alert already shown; nothing is
                    // posted.
                    var isFormValid = await IsFormValid(inputs);

                    if (isFormValid)
                    {
                        foreach (var item in inputs)
                        {
                            if (item.Type == AddOnSubType.addPicture.ToString())
                            {
                                // Only local pictures are uploaded: an AttachmentOption not yet
                                // uploaded and with a path. On success the Result becomes the
                                // server path marked uploaded; a null response leaves the local
                                // one in place.
                                if (item.Result is AttachmentOption option && !option.IsUploaded && !string.IsNullOrEmpty(option.Path))
                                {
                                    // The attachment is named by the current time in
                                    // year-month-day-hour:minute:second form.
                                    var resultAfterUpload = await UploadImage(option.Path, DateTime.Now.ToString("yyyy-MM-dd-HH:mm:ss"));
                                    if (resultAfterUpload != null)
                                        item.Result = new AttachmentOption(resultAfterUpload.Path, true);
                                }
                            }
                        }

                        // Each page is saved as one row with one column holding all its inputs,
                        // the same shape OnNavigatedTo reads back through
                        // Rows.First().Columns.First().
                        var row = new List<ComponentRow>
                    {
                        new ComponentRow
                        {
                            Columns = new List<ComponentColumn>
                            {
                                new ComponentColumn
                                {
                                    Inputs = new ObservableCollection<Input>(AddonsPageList[i].Inputs)
                                }
                            }
                        }
                    };

                        Data.Pages.Add(new ComponentData { Rows = row });
                    }
                    else
                    {
                        return;
                    }

                    i++;
                }

                // Serialized off the UI thread; this is where the deferred Results above are
                // enumerated.
                var data = await Task.Run(() => { return JsonConvert.SerializeObject(Data); });

                // Posted under the add-on Id and agreement Id. Success leaves the page and shows a
                // three-second toast; failure clears IsBusy and shows an error alert, leaving the
                // form open.
                var addonsResponse = await _apiManager.PostAgreementAddon(AddOn.Id, Agreement.Id, data);
                var addonResult = await addonsResponse.Content.ReadAsStringAsync();
                if (addonsResponse.IsSuccessStatusCode)
                {
                    await NavigationService.GoBackAsync();
                    AcrPageDialog.Toast(AppResources.AddOnSaved, TimeSpan.FromSeconds(3));
                }
                else
                {
                    IsBusy = false;
                    await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.AddOnSavedErrror, AppResources.OkAlertButton);
                }

            }
        }

        /// <summary>
        /// A required input fails when its Result prints as an empty string, which includes null
        /// since interpolating null yields an empty string, or when it is a collection with no
        /// items; null, an empty string and an empty task list all fail. The first failure shows
        /// its RequiredText and ends the check.
        /// </summary>
        private async Task<bool> IsFormValid(IList<Input> inputs)
        {
            foreach (var input in inputs)
            {
                if (input.Required && ($"{input.Result}" == string.Empty || (input.Result is System.Collections.IEnumerable list && !list.Cast<object>().Any())))
                {
                    await PageDialogService.DisplayAlertAsync(AppResources.FielRequiredTitle, input.RequiredText ?? "", AppResources.OkAlertButton);
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Turns each page's Input definitions into rows, restoring saved answers. Each Type is
        /// parsed into AddOnSubType; the per-type handlers either replace Result with a typed model
        /// or add rows themselves, and isMemberAdded records that the input's own row must then be
        /// left out. Any exception is reported to App Center, leaves the page and shows an error
        /// toast.
        /// </summary>
        private async Task<bool> LoadData(bool loadPages = false)
        {
            try
            {
                Title = AddOn.Name.ToUpper();
                Icon = AddOn.Icon;

                // With 5 pages, loadPages true builds indices 1, 2 and 3; false builds 0 to 4.
                var firstPageToLoad = loadPages ? 1 : 0;
                var pagesToLoadEnd = loadPages ? AddonsPageList.Count -1 : AddonsPageList.Count;

                var i = firstPageToLoad;
                while (i < pagesToLoadEnd)
                {
                    AddonsPageList[i].Step = i;
                    // Rows are cleared before rebuilding, so anything not written back into Inputs
                    // is lost.
                    AddonsPageList[i].AddOnList.Clear();

                    ObservableCollection<Input> inputs = AddonsPageList[i].Inputs;

                    foreach (var item in inputs)
                    {
                        var isMemberAdded = false;

                        // Unknown type strings become notSupported, and such inputs get no row.
                        if (!Enum.TryParse(item.Type, out AddOnSubType output))
                            output = AddOnSubType.notSupported;


                        AddOnInput input = new AddOnInput()
                        {
                            SubType = output,
                            Data = item,
                            Step = i
                        };

                        // Participants: saved ones are restored when editing or rebuilding;
                        // otherwise the agreement creator is shown with the full 100 share. A
                        // creator missing from Members makes First throw, which the catch below
                        // turns into leaving the page.
                        if (output == AddOnSubType.memberEditParticipation)
                        {
                            //---Result---
                            if ((_isEditable || loadPages) && item.Result != null)
                            {
                                isMemberAdded = await EditFormLoadMembers(item.Result.ToString(), input.Step);
                            }

                            if (!isMemberAdded)
                            {
                                var creator = AgreementDetails.Members?.Where(prop => prop.UserId == AgreementDetails.Creator.UserId)?.First();
                                creator.StockQuantity = 100;
                                creator.Color = GetNextMemberColor();
                                input.Data = creator;
                            }
                        }

                        // The chart row is added here, ahead of the saved shares appended after
                        // it, and isMemberAdded is forced true so the row is not added a second
                        // time.
                        if (output == AddOnSubType.memberChartMultiPage)
                        {
                            var chartDataSpitball = new ObservableCollection<ChartData>();

                            input.Data = chartDataSpitball;
                            AddonsPageList[i].AddOnList.Add(input);

                            if (item.Result != null)
                            {
                                isMemberAdded = await EditFormSpitballParticipationLoadMembers(item.Result.ToString(), input.Step);
                            }

                            isMemberAdded = true;
                        }

                        if (output == AddOnSubType.memberSpitballEditParticipation && item.Result != null)
                        {
                            isMemberAdded = await EditFormSpitballParticipationLoadMembers(item.Result.ToString(), input.Step);
                        }


                        // Saved member JSON replaces the row's Data with a Member; without it the
                        // row keeps the Input as its Data.
                        if (output == AddOnSubType.memberList || output == AddOnSubType.memberSpitballList )
                        {
                            //---Result---
                            if (item.Result != null && !string.IsNullOrEmpty(item.Result.ToString()))
                            {
                                input.Data = JsonConvert.DeserializeObject<Models.Requests.Member>(item.Result.ToString());
                            }
                        }

                        // A new form shows the creator at 100 in a fixed colour; an edited form
                        // starts with no chart data.
                        if (output == AddOnSubType.memberChart)
                        {
                            if (!_isEditable)
                            {
                                input.Data = new ObservableCollection<ChartData>() {
                                new ChartData(100, AgreementDetails.Creator.Fullname, Color.FromHex("#00D5C4"))
                            };
                            }
                            else
                            {
                                input.Data = new ObservableCollection<ChartData>();
                            }

                        }

                        // Without saved ideas, each agreement member gets a header row and an
                        // addIdea row sharing one IdeaMemberModel, so AddIdea on the addIdea row
                        // fills the list the header shows. These come before the ideaManager row
                        // itself, which is added at the end of the loop.
                        if (output == AddOnSubType.ideaManager)
                        {
                            //---Result---
                            if (item.Result != null)
                            {
                                await EditFormLoadIdeas(item.Result.ToString(), input.Step);
                            }
                            else
                            {
                                foreach (var member in AgreementDetails.Members)
                                {                                    
                                    var inputMemberIdeas = new IdeaMemberModel()
                                    {
                                        Author = member,
                                        Ideas = new List<IdeaModel>()
                                    };

                                    var inputModelMemberIdeas = new AddOnInput()
                                    {
                                        SubType = AddOnSubType.ideaListWithMember,
                                        Data = inputMemberIdeas,
                                        Step = i
                                    };

                                    var inputModelIdeaAdd = new AddOnInput()
                                    {
                                        SubType = AddOnSubType.addIdea,
                                        Data = inputMemberIdeas,
                                        Step = i
                                    };

                                    AddonsPageList[i].AddOnList.Add(inputModelMemberIdeas);
                                    AddonsPageList[i].AddOnList.Add(inputModelIdeaAdd);
                                }
                            }
                        }

                        ///---Time Frame---
                        if (output == AddOnSubType.timeFrame)
                        {
                            // Saved JSON becomes a TimeFrameModel, otherwise an empty model is
                            // set; the timespan, toggle and frequency inputs below follow the same
                            // pattern, leaving a typed object in Result for the controls and for
                            // Save to serialize.
                            if (item.Result != null && !string.IsNullOrEmpty(item.Result.ToString()))
                            {
                                item.Result = await Task.Run(() =>
                                {
                                    return JsonConvert.DeserializeObject<TimeFrameModel>(item.Result.ToString());
                                });
                            }
                            else
                            {
                                item.Result = new TimeFrameModel();
                            }
                        }

                        if (output == AddOnSubType.addLocation)
                        {
                            // Restores the saved place as a location row; the addLocation row is
                            // still added after it.
                            if (item.Result != null)
                                await EditFormLoadPlace(item.Result.ToString(), input.Step);
                        }

                        if (output == AddOnSubType.addTask)
                        {
                            if (item.Result != null)
                            {
                                // Restores saved tasks as taskList rows ahead of the addTask row,
                                // which is added whether or not tasks were found.
                                await EditFormLoadTask(item.Result.ToString(), input.Step);
                            }
                        }

                        if (output == AddOnSubType.timespan)
                        {
                            if (item.Result != null && !string.IsNullOrEmpty(item.Result.ToString()))
                            {
                                item.Result = await Task.Run(() =>
                                {
                                    return JsonConvert.DeserializeObject<TimespanModel>(item.Result.ToString());
                                });

                            }
                            else
                            {
                                item.Result = new TimespanModel();
                            }
                        }

                        if (output == AddOnSubType.togglePicker)
                        {
                            if (item.Result != null && !string.IsNullOrEmpty(item.Result.ToString()))
                            {
                                item.Result = await Task.Run(() =>
                                {
                                    return JsonConvert.DeserializeObject<TogglePickerModel>(item.Result.ToString());
                                });

                            }
                            else
                            {
                                item.Result = new TogglePickerModel();
                            }
                        }

                        if (output == AddOnSubType.frequencyPicker)
                        {
                            if (item.Result != null && !string.IsNullOrEmpty(item.Result.ToString()))
                            {
                                item.Result = await Task.Run(() =>
                                {
                                    return JsonConvert.DeserializeObject<FrequencyModel>(item.Result.ToString());
                                });
                            }
                            else
                            {
                                item.Result = new FrequencyModel();
                            }
                        }

                        //------Date-----
                        if (output == AddOnSubType.date)
                        {
                            // A saved value that fails to parse leaves DateTime.MinValue, since
                            // TryParse sets its out value to default on failure; an empty value
                            // becomes the current time.
                            if (item.Result != null && !string.IsNullOrEmpty(item.Result.ToString()))
                            {
                                var aux = item.Result.ToString();
                                DateTime.TryParse(aux, out DateTime submitedDate);
                                item.Result = submitedDate;
                            }
                            else
                            {
                                item.Result = DateTime.Now;
                            }
                        }

                        //-----AgreementBetweenTwoPeople-----
                        if (output == AddOnSubType.addMember && _isEditable)
                        {
                            // Only an edit restores a two-person agreement; success replaces the
                            // placeholder and skips this input's row.
                            if (item.Result != null)
                            {
                                isMemberAdded = await EditFormAgreementBetween(item.Result.ToString(), input.Step);
                            }
                        }

                        //-----SpitballList-----
                        if (output == AddOnSubType.addSpitballMember && _isEditable)
                        {
                            if (item.Result != null)
                            {
                                // Restored spitball members are added as rows; this input's own
                                // row is still added after them.
                                await EditFormSpitballMembers(item.Result.ToString(), input.Step);
                            }
                        }

                        // Handlers that produced their own rows set isMemberAdded, and
                        // notSupported inputs are never shown.
                        if (!isMemberAdded && output != AddOnSubType.notSupported)
                        {
                            AddonsPageList[i].AddOnList.Add(input);
                        }

                        // A saved picture arrives as JSON: it is parsed into
                        // FileUploadResponseData on the Input and a preview row is added right
                        // after the picture row, where OpenGallery and DeleteImage look for it.
                        // Already-typed results are skipped so a rebuild does not parse them
                        // again.
                        if (output == AddOnSubType.addPicture && !(item.Result is FileUploadResponseData))
                        {
                            if (item.Result != null)
                            {
                                var element = input.Data as Input;
                                element.Result = await Task.Run(() => { return JsonConvert.DeserializeObject<FileUploadResponseData>((input.Data as Input).Result.ToString()); });
                                AddonsPageList[i].AddOnList.Add(new AddOnInput { SubType = AddOnSubType.addPicturePreview, Data = (input.Data as Input).Result, Step = input.Step });
                            }

                        }

                    }

                    AddonsPageList[i].Inputs = inputs;
                    // A copy per page; only the assignment after the loop decides what is shown.
                    AddOnList = new ObservableCollection<AddOnInput>(AddonsPageList[i].AddOnList);
                    i++;
                }

                // On success the form always ends on page 0 with the step bar reset to it.
                AddOnList = AddonsPageList[0].AddOnList;
                StepbarPages = AddonsPageList.Count;
                StepSelected = 1;
                return true;
            }
            catch (Exception ex)
            {
                // Callers get false after the user has been sent back with a three-second toast.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await NavigationService.GoBackAsync();
                AcrPageDialog.Toast(AppResources.ErrorLoadingData, TimeSpan.FromSeconds(3));
                return false;
            }
        }

        /// <summary>
        /// Set the current values in the AddOnPageViewModel from bottom paging bar
        /// </summary>
        public void SetAddonPage(int pos)
        {
            // Callers pass an index into AddonsPageList; the field is set directly and
            // StepSelected is one-based.
            _currentPage = pos;
            AddOnList = AddonsPageList[_currentPage].AddOnList;
            StepSelected = _currentPage + 1;

            if (_currentPage == AddonsPageList.Count - 1)
            {
                ProgressButton = AppResources.DoneButton;
            }
            else
            {
                ProgressButton = AppResources.NextButton;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Agreement and AgreementDetails are read before the add-on branches because LoadData uses
        /// them. AddOnType opens a blank form from the add-on template; AddOnEdit opens saved
        /// answers and marks the form editable. Location and Member carry picker results into the
        /// rows recorded before the picker opened.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Agreement"))
            {
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }
            if (parameters.ContainsKey("AgreementDetails"))
            {
                AgreementDetails = parameters["AgreementDetails"] as UserAgreementDetailsGetResponse;
            }

            if (parameters.ContainsKey("AddOnType"))
            {
                AddOn = parameters["AddOnType"] as AddOnsByTypeGetResponse;

                // The add-on's component JSON defines the pages; ToUnescapedJson is applied before
                // parsing.
                Data = await Task.Run(() => { return JsonConvert.DeserializeObject<RootComponent>(AddOn.Components.ToUnescapedJson()); });
                Analytics.TrackEvent("User Navigated to Add Addons Page", new Dictionary<string, string> {
                    { "Addon", AddOn.Name ?? ""}});

                // With Pages null the lifted comparison is false, so the form counts as
                // single-page.
                IsMultiPage = Data?.Pages?.Count > 1;

                if (IsMultiPage)
                {
                    ProgressButton = AppResources.NextButton;
                }

                for (int i = 0; i < Data.Pages.Count; i++)
                {
                    // Only the first column of the first row of each page supplies its inputs.
                    AddonsPageList.Add(new AddOnPagesList()
                    {
                        Inputs = new ObservableCollection<Input>(Data.Pages?[i].Rows?.First()?.Columns?.First()?.Inputs?.ToList()),
                        Step = i
                    });
                }


                // Started without awaiting; the rows appear when LoadData finishes.
                LoadDataCommand.Execute();
            }

            if (parameters.ContainsKey("AddOnEdit"))
            {
                var data = parameters["AddOnEdit"] as Addon;
                Data = await Task.Run(() => { return JsonConvert.DeserializeObject<RootComponent>(data.Answers.ToUnescapedJson()); });
                Analytics.TrackEvent("User Navigated to Edit Addon Page", new Dictionary<string, string> { 
                    { "Addon", data.Name ?? ""}});

                IsMultiPage = Data?.Pages?.Count > 1;

                if (IsMultiPage)
                {
                    ProgressButton = AppResources.NextButton;
                }

                for (int i = 0; i < Data.Pages.Count; i++)
                {
                    AddonsPageList.Add(new AddOnPagesList()
                    {
                        Inputs = new ObservableCollection<Input>(Data.Pages?[i].Rows?.First()?.Columns?.First()?.Inputs?.ToList()),
                        Step = i
                    });
                }

                // The add-on descriptor is rebuilt from the saved record so Save posts under
                // data.AddonId and LoadData can set the title and icon.
                AddOn = new AddOnsByTypeGetResponse();
                AddOn.Name = data.Name.ToUpper();
                AddOn.Icon = data.Icon;
                AddOn.Id = data.AddonId;
                // Set before LoadData runs so saved results are restored.
                _isEditable = true;

                LoadDataCommand.Execute();
            }

            if (parameters.ContainsKey("Location"))
            {
                if (parameters.TryGetValue<MapPin>("Location", out MapPin result) && result != null)
                {

                    // The place is named by its pin description or, without one, by its
                    // coordinates as latitude,longitude.
                    selectedPlace = new LocationModel
                    {
                        Name = result.Description ?? $"{result.Position.Latitude},{result.Position.Longitude}",
                        Address = result.Address
                    };

                    if (selectedPlace != null)
                    {
                        // Replaces the addLocation row saved by AddPlace on the page saved by
                        // GetPlace; DeletePlace reverses the swap.
                        AddonsPageList[_page].AddOnList.Insert(AddonsPageList[_page].AddOnList.IndexOf(addPlaceInputSelected), new AddOnInput()
                        {
                            SubType = AddOnSubType.location,
                            Data = selectedPlace,
                            Step = _page
                        });

                        AddonsPageList[_page].AddOnList.Remove(addPlaceInputSelected);
                    }
                }
            }
            

            if (parameters.ContainsKey("Member"))
            {
                // Hands the picked member to AddMemberSelected, which relies on the flags, anchors
                // and CurrentPage set when the picker was opened.
                AddMemberSelected(parameters["Member"] as Models.Requests.Member);
            }
        }




        #region Images

        public DelegateCommand<AddOnInput> AddImageCommand { get; set; }
        public DelegateCommand<AddOnInput> DeleteImageCommand { get; set; }

        /// <summary>
        /// Lets the user take or pick a photo for a picture row. The chosen path becomes a
        /// not-yet-uploaded AttachmentOption in the picture input's Result and in a preview row
        /// right after it, and Save uploads it later. Cancelling or getting no file changes
        /// nothing, and the finally block clears IsBusy on every exit from the try, early returns
        /// included.
        /// </summary>
        public async void OpenGallery(AddOnInput addOnSelected)
        {
            if ( IsBusy )
                return;

            IsBusy = true;

            string imageSelected = string.Empty;

            var action = await PageDialogService.DisplayActionSheetAsync(AppResources.TakeOrPickPhotoTitle,
               AppResources.CancelAlertTitle,
               null,
               AppResources.TakePhoto,
               AppResources.PickPhoto);

            try
            {
                // Check action selected
                if (action == null)
                {
                    IsBusy = false;
                    return;
                }
                else if (action.Equals(AppResources.TakePhoto))
                {
                    if (!MediaService.IsCameraAvailable || !MediaService.IsTakePhotoSupported)
                    {
                        await PageDialogService.DisplayAlertAsync(
                            AppResources.NoCameraAlertTitle,
                            AppResources.NoCameraError,
                            AppResources.OkAlertButton);
                        return;
                    }

                    // Camera photos use the front camera by default, are compressed to quality 75,
                    // limited to 1200 pixels in width and height, and saved to the album.
                    var file = await MediaService.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "JalreVo",
                        SaveToAlbum = true,
                        CompressionQuality = 75,
                        CustomPhotoSize = 50,
                        MaxWidthHeight = 1200,
                        PhotoSize = PhotoSize.MaxWidthHeight,
                        DefaultCamera = CameraDevice.Front
                    });

                    if (file != null)
                    {
                        imageSelected = file.Path;
                    }
                }
                else if (action.Equals(AppResources.PickPhoto))
                {
                    if (!MediaService.IsPickPhotoSupported)
                    {
                        await PageDialogService.DisplayAlertAsync(
                            AppResources.NoPhotosAlertTitle,
                            AppResources.NoPhotosPermissionError,
                            AppResources.OkAlertButton);
                        return;
                    }

                    // Picked photos are resized with the medium PhotoSize setting.
                    var file = await MediaService.PickPhotoAsync(new PickMediaOptions
                    {
                        PhotoSize = PhotoSize.Medium,
                    });

                    if (file != null)
                    {
                        imageSelected = file.Path;
                    }

                }

                if (!string.IsNullOrEmpty(imageSelected))
                {
                    var imageModel = new AttachmentOption(imageSelected, false);

                    int pictureInputIndex = AddonsPageList[addOnSelected.Step].AddOnList.IndexOf(addOnSelected);
                    // A preview row directly after the picture row is reused; otherwise a new one
                    // is inserted there.
                    if (pictureInputIndex + 1 < AddonsPageList[addOnSelected.Step].AddOnList.Count - 1 && AddonsPageList[addOnSelected.Step].AddOnList[pictureInputIndex + 1].SubType == AddOnSubType.addPicturePreview)
                    {
                        AddonsPageList[addOnSelected.Step].AddOnList[pictureInputIndex + 1].Data = imageModel;
                    }
                    else
                    {
                        AddonsPageList[addOnSelected.Step].AddOnList.Insert(pictureInputIndex + 1, new AddOnInput() { SubType = AddOnSubType.addPicturePreview, Data = imageModel, Step = addOnSelected.Step });
                    }
                    (AddonsPageList[addOnSelected.Step].AddOnList[pictureInputIndex].Data as Input).Result = imageModel;
                }
            }
            catch (MediaPermissionException)
            {
                // On iOS the user may open the app's settings to grant access; elsewhere only an
                // alert is shown.
                if (Device.RuntimePlatform == "iOS")
                {
                    if (await PageDialogService.DisplayAlertAsync(AppResources.PermissionRejected, AppResources.PermissionRejectedContent, AppResources.Enabled, AppResources.Cancel))
                    {
                        AppInfo.ShowSettingsUI();
                    }
                }
                else
                {
                    await PageDialogService.DisplayAlertAsync(AppResources.PermissionRejected, AppResources.PermissionRejectedContent, AppResources.Ok);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Uploads the local file as a Picture attachment of the agreement and returns the server's
        /// response, whose Path Save stores.
        /// </summary>
        public async Task<FileUploadResponseData> UploadImage(string imageSelected, string attachmentName)
        {
            var imageUploaded = await _apiManager.UploadAgrementAttachment(Agreement.Id, attachmentName, AgreementAttachmentType.Picture, imageSelected, null);

            return imageUploaded;
        }

        /// <summary>
        /// Called with a preview row; the picture row sits directly before it, and removing the
        /// preview does not shift that index. Clearing the picture input's Result means Save
        /// uploads nothing and a required picture fails validation.
        /// </summary>
        public void DeleteImage(AddOnInput addOnSelected)
        {
            if(IsBusy)
                return;

            IsBusy = true;

            int pictureInputIndex = AddonsPageList[addOnSelected.Step].AddOnList.IndexOf(addOnSelected) - 1;

            AddonsPageList[addOnSelected.Step].AddOnList.Remove(addOnSelected);
            (AddonsPageList[addOnSelected.Step].AddOnList[pictureInputIndex].Data as Input).Result = null;

            IsBusy = false;
        }

        /// <summary>
        /// Deletes an uploaded picture on the server by the Id in the picture input's Result,
        /// marking the picture row busy during the call. On success the preview row and the Result
        /// are cleared as in DeleteImage; on failure a five-second toast appears and the rows stay.
        /// </summary>
        public async Task<bool> DeleteImageSelected(AddOnInput addOnSelected)
        {
            int pictureInputIndex = AddonsPageList[addOnSelected.Step].AddOnList.IndexOf(addOnSelected) - 1;
            AddonsPageList[addOnSelected.Step].AddOnList[pictureInputIndex].IsBusy = true;

            var fileData = (AddonsPageList[addOnSelected.Step].AddOnList[pictureInputIndex].Data as Input).Result as FileUploadResponseData;

            var addonsResponse = await _apiManager.DeleteAgreementAttachment(fileData.Id);
            AddonsPageList[addOnSelected.Step].AddOnList[pictureInputIndex].IsBusy = false;


            var addonResult = await addonsResponse.Content.ReadAsStringAsync();
            if (addonsResponse.IsSuccessStatusCode)
            {
                AddonsPageList[addOnSelected.Step].AddOnList.Remove(addOnSelected);
                (AddonsPageList[addOnSelected.Step].AddOnList[pictureInputIndex].Data as Input).Result = null;
                return true;
            }
            else
            {
                AcrPageDialog.Toast(AppResources.ErrorDeletingAttachment, TimeSpan.FromSeconds(5));
                return false;
            }
        }

        #endregion


        #region AddIdea

        public DelegateCommand<AddOnInput> AddIdeaCommand { get; set; }
        public DelegateCommand<AddOnInput> DeleteIdeaCommand { get; set; }

        /// <summary>
        /// Called with an addIdea row, whose Data is the same IdeaMemberModel as its member header.
        /// A blank ideaList row carrying the ideaManager input's options is inserted at the addIdea
        /// row's index plus the number of ideas the member already has, and the new IdeaModel joins
        /// that member's list so Save sees it.
        /// </summary>
        private void AddIdea(AddOnInput input)
        {
            if(IsBusy)
                return;

            IsBusy = true;

            var submodel = input.Data as IdeaMemberModel;
            var options = AddonsPageList[input.Step].Inputs.Where(prop => prop.Type == AddOnSubType.ideaManager.ToString()).First().Options;

            var submodelIdea = new IdeaModel();
            AddonsPageList[input.Step].AddOnList.Insert(AddonsPageList[input.Step].AddOnList.IndexOf(input)+submodel.Ideas.Count, new AddOnInput()
            {
                SubType = AddOnSubType.ideaList,
                Data = submodelIdea,
                Step = input.Step,
                Options = options
            });

            submodel.Ideas.Add(submodelIdea);

            IsBusy = false;
        }

        /// <summary>
        /// The idea is removed from every member's Ideas list, matched by the list's default
        /// equality, and its row is dropped.
        /// </summary>
        private void DeleteIdea(AddOnInput param)
        {
            if(IsBusy)
                return;

            IsBusy = true;

            foreach (var item in AddonsPageList[param.Step].AddOnList.Where(prop => prop.SubType == AddOnSubType.ideaListWithMember))
                (item.Data as IdeaMemberModel).Ideas.Remove(param.Data as IdeaModel);

            AddonsPageList[param.Step].AddOnList.Remove(param);

            IsBusy = false;
        }


        /// <summary>
        /// Rebuilds idea rows from saved JSON: for each saved member a header row, an addIdea row
        /// sharing its model, then one ideaList row per idea with the ideaManager options.
        /// Agreement members absent from the saved list, matched by UserId, get an empty entry and
        /// a new colour so they can still add ideas.
        /// </summary>
        private async Task<bool> EditFormLoadIdeas(string json, int page)
        {
            string jsonFormatted = json.ToString().Remove(0, 0).Remove(json.ToString().Length - (2), 0);
            var members = await Task.Run(() => { return JsonConvert.DeserializeObject<List<IdeaMemberModel>>(jsonFormatted); });

            var options = AddonsPageList[page].Inputs.Where(prop => prop.Type == AddOnSubType.ideaManager.ToString()).First().Options;

            if (members != null && members.Count > 0)
            {
                foreach (var member in members)
                {
                    var inputMemberIdeas = new AddOnInput()
                    {
                        SubType = AddOnSubType.ideaListWithMember,
                        Data = member,
                        Step = page
                    };

                    var inputModelIdeaAdd = new AddOnInput()
                    {
                        SubType = AddOnSubType.addIdea,
                        Data = member,
                        Step = page
                    };

                    AddonsPageList[page].AddOnList.Add(inputMemberIdeas);
                    AddonsPageList[page].AddOnList.Add(inputModelIdeaAdd);

                    foreach (var idea in member.Ideas)
                    {
                        AddOnInput inputIdeas = new AddOnInput() { SubType = AddOnSubType.ideaList, Data = idea, Step = page, Options = options };
                        AddonsPageList[page].AddOnList.Add(inputIdeas);
                    }
                }
            }

            var loadedMembers = members.Select(prop => prop.Author);
            var membersAdded = new List<Models.Requests.Member>();
            foreach(var item in AgreementDetails.Members)
            {
                if(loadedMembers.Where(prop => prop.UserId == item.UserId).Count() == 0)
                {
                    membersAdded.Add(item);
                }
            }

            foreach(var item in membersAdded)
            {
                var inputMemberIdeas = new IdeaMemberModel()
                {
                    Author = item,
                    Ideas = new List<IdeaModel>()
                };

                inputMemberIdeas.Author.Color = GetNextMemberColor();

                var inputModelMemberIdeas = new AddOnInput()
                {
                    SubType = AddOnSubType.ideaListWithMember,
                    Data = inputMemberIdeas,
                    Step = page
                };

                var inputModelIdeaAdd = new AddOnInput()
                {
                    SubType = AddOnSubType.addIdea,
                    Data = inputMemberIdeas,
                    Step = page
                };

                AddonsPageList[page].AddOnList.Add(inputModelMemberIdeas);
                AddonsPageList[page].AddOnList.Add(inputModelIdeaAdd);
            }

            return true;

        }


        #endregion


        #region Location

        public DelegateCommand<AddOnInput> AddPlaceCommand { get; set; }
        public DelegateCommand<AddOnInput> DeletePlaceCommand { get; set; }

        /// <summary>
        /// Stores the page for OnNavigatedTo, which receives the chosen place under the Location
        /// key, then opens SelectPlacePage.
        /// </summary>
        private async void GetPlace(int page)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            _page = page;
            await NavigationService.NavigateAsync("SelectPlacePage");
            IsBusy = false;
        }

        /// <summary>
        /// Set by AddPlace and read in OnNavigatedTo when the place arrives; _page is the page that
        /// row is on.
        /// </summary>
        public AddOnInput addPlaceInputSelected;
        public LocationModel selectedPlace;
        private int _page;
        private async void AddPlace(AddOnInput input)
        {
            addPlaceInputSelected = input;
            GetPlace(input.Step);
        }

        /// <summary>
        /// Puts an addLocation row back in place of the location row so another place can be
        /// chosen.
        /// </summary>
        private async void DeletePlace(AddOnInput param)
        {
            AddonsPageList[param.Step].AddOnList.Insert(AddonsPageList[param.Step].AddOnList.IndexOf(param), new AddOnInput()
            {
                SubType = AddOnSubType.addLocation,
                Step = param.Step
            });
            AddonsPageList[param.Step].AddOnList.Remove(param);
        }

        /// <summary>
        /// Appends the saved place as a location row; JSON that deserializes to null gives false
        /// and no row.
        /// </summary>
        private async Task<bool> EditFormLoadPlace(string json, int page)
        {
            string jsonFormatted = json.ToString().Remove(0, 0).Remove(json.ToString().Length - (2), 0);
            var selectedPlace = await Task.Run(() => { return JsonConvert.DeserializeObject<LocationModel>(jsonFormatted); });

            if (selectedPlace == null)
                return false;

            var placeToInsert = new AddOnInput()
            {
                SubType = AddOnSubType.location,
                Data = selectedPlace,
                Step = page
            };

            AddonsPageList[page].AddOnList.Add(placeToInsert);
            return true;
        }

        #endregion


        #region Task

        public DelegateCommand<AddOnInput> OnAddTaskCommand { get; set; }
        public DelegateCommand<AddOnInput> OnDeleteTaskCommand { get; set; }

        /// <summary>
        /// A blank TaskModel row is inserted directly above the addTask row, and AddOnList is
        /// pointed at that page's rows so the new row shows.
        /// </summary>
        private void AddTask(AddOnInput input)
        {

            if(IsBusy)
                return;
            IsBusy = true;

            var options = AddonsPageList[input.Step].Inputs.Where(prop => prop.Type == AddOnSubType.addTask.ToString()).First().Options;
            AddonsPageList[input.Step].AddOnList.Insert(AddonsPageList[input.Step].AddOnList.IndexOf(input), new AddOnInput()
            {
                SubType = AddOnSubType.taskList,
                Data = new TaskModel(),
                Step = input.Step
            });

            AddOnList = AddonsPageList[input.Step].AddOnList;
            IsBusy = false;
        }

        /// <summary>
        /// Removes a task row; Save collects only the remaining taskList rows.
        /// </summary>
        private void DeleteTask(AddOnInput param)
        {
            if(IsBusy)
                return;

            IsBusy = true;

            AddonsPageList[param.Step].AddOnList.Remove(param);

            IsBusy = false;
        }

        /// <summary>
        /// Appends saved TaskModel rows to the page and reports whether any were found.
        /// </summary>
        private async Task<bool> EditFormLoadTask(string json, int page)
        {
            string jsonFormatted = json.ToString().Remove(0, 0).Remove(json.ToString().Length - (2), 0);
            var tasks = await Task.Run(() => { return JsonConvert.DeserializeObject<List<TaskModel>>(jsonFormatted); });

            if (tasks != null && tasks.Count > 0)
            {
                foreach (var task in tasks)
                {
                    AddOnInput inputTask = new AddOnInput() { SubType = AddOnSubType.taskList, Data = task, Step = page };

                    AddonsPageList[page].AddOnList.Add(inputTask);
                }

                return true;
            }
            else
            {
                return false;
            }

        }

        #endregion


    }
}
