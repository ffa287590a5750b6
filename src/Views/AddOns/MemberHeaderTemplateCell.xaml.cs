/*
 * Defines the header cell that hosts a chart and the selector that picks a cell layout for each
 * list item. The selector builds one type-based template per cell kind when it is constructed. For
 * each AddOnInput item it maps the item's SubType to one of those templates, falls back to a
 * default cell for unlisted subtypes, and returns null for items of any other type. The header
 * cell is chosen for both chart subtypes. It keeps its chartView shown and focused when it gets a
 * new binding context, when it appears, or when its chart's items source changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Grid;
using JalreVo.Services.GraphqlService;
using Microsoft.AppCenter.Analytics;
using JalreVo.Controls;
using System.ComponentModel;
using JalreVo.Models;

namespace JalreVo.Views.AddOns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberHeaderTemplateCell : ViewCell
    {
        public MemberHeaderTemplateCell()
        {
            // InitializeComponent must run first because it creates chartView, which every later
            // handler in this class dereferences.
            InitializeComponent();
        }


        /// <summary>
        /// Reacts only when the changed property's name equals CustomMicroChart's ItemsSource
        /// property name; any other property change is ignored. The method awaits nothing, so its
        /// whole body runs synchronously on the calling thread.
        /// </summary>
        public async void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == CustomMicroChart.ItemsSourceProperty.PropertyName)
            {
                // Hiding and then showing the chart raises two IsVisible changes, which
                // invalidates its layout so it is measured again with the new items; the final
                // state is visible either way.
                chartView.IsVisible = false;
                chartView.IsVisible = true;
                chartView.Focus();
            }
        }
               

        /// <summary>
        /// A list can hand a cell a new binding context, or null, when it reuses the cell; the
        /// chart is refreshed only when there is a real item.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null context, as when the cell is detached from its item, leaves the chart's
            // visibility and focus untouched.
            if (BindingContext != null)
            {
                // Unlike the items-source handler, this path requests focus before setting
                // visibility, and it only sets IsVisible to true rather than toggling it.
                chartView.Focus();
                chartView.IsVisible = true;
            }

        }

        /// <summary>
        /// Runs each time the cell is about to appear; it only requests focus on the chart and
        /// leaves IsVisible as it is.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            chartView.Focus();
        }

    }
    /// <summary>
    /// Chooses the cell layout for each AddOnInput in a list, so a single list can mix chart
    /// headers, member rows, editors, pickers and other input cells.
    /// </summary>
    public class AddOnTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Every template is created once here, and the same instances are returned on every
        /// selection, so a list that reuses cells per template sees a fixed set of them. Each
        /// template is type-based, so the list builds a fresh cell of that type whenever it needs
        /// one.
        /// </summary>
        public AddOnTemplateSelector()
        {
            this.headerDataTemplate = new DataTemplate(typeof(MemberHeaderTemplateCell));
            this.memberDataTemplate = new DataTemplate(typeof(MemberTemplateCell));
            this.addMemberTemplate = new DataTemplate(typeof(AddMemberTemplateCell));
            this.editParticipationMemberTemplate = new DataTemplate(typeof(EditParticipationMemberTemplateCell));
            this.memberSpitballEditParticipation = new DataTemplate(typeof(EditMemberSpitballParticipationTemplaceCell));
            this.simpleTextTemplateCell = new DataTemplate(typeof(SimpleTextTemplateCell));
            this.addPictureTemplate = new DataTemplate(typeof(AddPictureTemplateCell));
            this.editorTemplate = new DataTemplate(typeof(EditorTemplateCell));
            this.pickerTemplate = new DataTemplate(typeof(PickerTemplateCell));
            this.timeFrameTemplate = new DataTemplate(typeof(TimeFrameTemplateCell));
            this.divisorLineTemplateCell = new DataTemplate(typeof(DivisorLineTemplateCell));
            this.addPicturePreviewTemplateCell = new DataTemplate(typeof(AddPicturePreviewTemplateCell));
            this.editorPenaltyTemplateCell = new DataTemplate(typeof(EditorPenaltyTemplateCell));
            this.addParticipationMemberTemplateCell = new DataTemplate(typeof(AddParticipationMemberTemplateCell));
            this.dateTemplateCell = new DataTemplate(typeof(DateTemplateCell));
            this.entryTemplateCell = new DataTemplate(typeof(EntryTemplateCell));
            this.addIdeaTemplateCell = new DataTemplate(typeof(AddIdeaTemplateCell));
            this.ideaListTemplateCell = new DataTemplate(typeof(IdeaTemplateCell));
            this.ideaListWithMemberTemplateCell = new DataTemplate(typeof(IdeaWithMemberTemplateCell));
            this.addLocationTemplateCell = new DataTemplate(typeof(AddLocationTemplateCell));
            this.switchComponentTemplateCell = new DataTemplate(typeof(SwitchTemplateCell));
            this.timespanTemplateCell = new DataTemplate(typeof(TimeSpanTemplateCell));
            this.locationTemplateCell = new DataTemplate(typeof(LocationTemplateCell));
            this.frequencyPickerTemplateCell = new DataTemplate(typeof(FrequencyPickerTemplateCell));
            this.togglePickerTemplateCell = new DataTemplate(typeof(TogglePickerTemplateCell));
            this.addSpitballMemberTemplateCell = new DataTemplate(typeof(AddSpitballMemberTemplateCell));
            this.addTaskTemplateCell = new DataTemplate(typeof(AddTaskTemplateCell));
            this.memberSpitballDataTemplate = new DataTemplate(typeof(MemberSpitballTemplateCell));
            this.taskDataTemplate = new DataTemplate(typeof(TaskTemplateCell));
            this.percentageEntryDataTemplate = new DataTemplate(typeof(PercentageEntryTemplateCell));
            this.ideaManagerDataTemplate = new DataTemplate(typeof(IdeaManagerTemplateCell));
            this.defaultDataTemplate = new DataTemplate(typeof(DefaultTemplateCell));
        }

        /// <summary>
        /// One template per cell kind; each is assigned in the constructor and never reassigned
        /// afterwards.
        /// </summary>
        private DataTemplate headerDataTemplate;
        private DataTemplate memberDataTemplate;
        private DataTemplate addMemberTemplate;
        private DataTemplate editParticipationMemberTemplate;
        private DataTemplate memberSpitballEditParticipation;
        private DataTemplate simpleTextTemplateCell;
        private DataTemplate addPictureTemplate;
        private DataTemplate editorTemplate;
        private DataTemplate pickerTemplate;
        private DataTemplate timeFrameTemplate;
        private DataTemplate divisorLineTemplateCell;
        private DataTemplate addPicturePreviewTemplateCell;
        private DataTemplate editorPenaltyTemplateCell;
        private DataTemplate addParticipationMemberTemplateCell;
        private DataTemplate dateTemplateCell;
        private DataTemplate entryTemplateCell;
        private DataTemplate addIdeaTemplateCell;
        private DataTemplate ideaListTemplateCell;
        private DataTemplate ideaListWithMemberTemplateCell;
        private DataTemplate addLocationTemplateCell;
        private DataTemplate switchComponentTemplateCell;
        private DataTemplate timespanTemplateCell;
        private DataTemplate locationTemplateCell;
        private DataTemplate frequencyPickerTemplateCell;
        private DataTemplate togglePickerTemplateCell;
        private DataTemplate addSpitballMemberTemplateCell;
        private DataTemplate addTaskTemplateCell;
        private DataTemplate memberSpitballDataTemplate;
        private DataTemplate taskDataTemplate;
        private DataTemplate percentageEntryDataTemplate;
        private DataTemplate ideaManagerDataTemplate;
        /// <summary>
        /// Used for any AddOnInput whose SubType has no case of its own in the switch below.
        /// </summary>
        private DataTemplate defaultDataTemplate;
        /// <summary>
        /// Only the item decides the result; the container argument is never read.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {

            var addOnInput = item as AddOnInput;

            // Items that are null or not an AddOnInput get no template at all, rather than the
            // default one.
            if (addOnInput == null)
                return null;

            switch (addOnInput.SubType)
            {
                case Helpers.AddOnSubType.memberList:
                    return memberDataTemplate;
                case Helpers.AddOnSubType.addMember:
                    return addMemberTemplate;
                // Example: an item whose SubType is memberChartMultiPage has no return of its own,
                // so it falls through to the memberChart case and gets headerDataTemplate. Both
                // chart subtypes therefore render as MemberHeaderTemplateCell.
                case Helpers.AddOnSubType.memberChart:
                case Helpers.AddOnSubType.memberChartMultiPage:
                    return headerDataTemplate;
                case Helpers.AddOnSubType.memberEditParticipation:
                    return editParticipationMemberTemplate;
                case Helpers.AddOnSubType.simpleText:
                    return simpleTextTemplateCell;
                case Helpers.AddOnSubType.addPicture:
                    return addPictureTemplate;
                case Helpers.AddOnSubType.editor:
                    return editorTemplate;
                case Helpers.AddOnSubType.picker:
                    return pickerTemplate;
                case Helpers.AddOnSubType.timeFrame:
                    return timeFrameTemplate;
                case Helpers.AddOnSubType.divisorLine:
                    return divisorLineTemplateCell;
                case Helpers.AddOnSubType.addPicturePreview:
                    return addPicturePreviewTemplateCell;
                case Helpers.AddOnSubType.editorPenalty:
                    return editorPenaltyTemplateCell;
                case Helpers.AddOnSubType.addParticipantMember:
                    return addParticipationMemberTemplateCell;
                case Helpers.AddOnSubType.date:
                    return dateTemplateCell;
                case Helpers.AddOnSubType.entry:
                    return entryTemplateCell;
                case Helpers.AddOnSubType.addIdea:
                    return addIdeaTemplateCell;
                case Helpers.AddOnSubType.ideaList:
                    return ideaListTemplateCell;
                case Helpers.AddOnSubType.ideaListWithMember:
                    return ideaListWithMemberTemplateCell;
                case Helpers.AddOnSubType.addLocation:
                    return addLocationTemplateCell;
                case Helpers.AddOnSubType.location:
                    return locationTemplateCell;
                case Helpers.AddOnSubType.switchComponent:
                    return switchComponentTemplateCell;
                case Helpers.AddOnSubType.timespan:
                    return timespanTemplateCell;
                case Helpers.AddOnSubType.frequencyPicker:
                    return frequencyPickerTemplateCell;
                case Helpers.AddOnSubType.togglePicker:
                    return togglePickerTemplateCell;
                case Helpers.AddOnSubType.addSpitballMember:
                    return addSpitballMemberTemplateCell;
                case Helpers.AddOnSubType.addTask:
                    return addTaskTemplateCell;
                case Helpers.AddOnSubType.memberSpitballList:
                    return memberSpitballDataTemplate;
                case Helpers.AddOnSubType.taskList:
                    return taskDataTemplate;
                case Helpers.AddOnSubType.percentageEntry:
                    return percentageEntryDataTemplate;
                // This subtype is separate from memberEditParticipation and maps to its own
                // spitball edit cell rather than the plain participation editor.
                case Helpers.AddOnSubType.memberSpitballEditParticipation:
                    return memberSpitballEditParticipation;
                case Helpers.AddOnSubType.ideaManager:
                    return ideaManagerDataTemplate;
                // Any AddOnSubType value not listed above renders as DefaultTemplateCell instead
                // of leaving the item without a cell.
                default:
                    return defaultDataTemplate;
            }
        }
    }
}
