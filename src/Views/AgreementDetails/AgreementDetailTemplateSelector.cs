/*
 * Chooses which cell a list shows for each agreement-detail row. It reads the row's Input.Type
 * string, turns it into an AddOnSubType value and maps that value to one of twenty-one prebuilt
 * cell templates. The templates are built once in the constructor and held in fields, so every
 * call to OnSelectTemplate returns one of those same instances. Items that are not an Input get no
 * template, and type values with no matching case fall back to the title cell.
 */
using JalreVo.Helpers;
using JalreVo.Models;
using Xamarin.Forms;

namespace JalreVo.Views.AgreementDetails
{
    /// <summary>
    /// A list view attached to this selector calls OnSelectTemplate once per bound item. Keeping
    /// one selector instance for the list keeps the template set stable.
    /// </summary>
    public class AgreementDetailTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each field holds one DataTemplate built around a single cell type. The fields are only
        /// assigned in the constructor and only read in the switch.
        /// </summary>
        private DataTemplate participationRightsDataTemplate;
        private DataTemplate agreementDetailTitleViewCell;
        private DataTemplate agreementDetailPickerViewCell;
        private DataTemplate agreementDetailEditorViewCell;
        private DataTemplate agreementDetailTimeFrame;
        private DataTemplate agreementDetailPenaltyViewCell;
        private DataTemplate agreementDetailDealViewCell;
        private DataTemplate addPictureViewCell;
        private DataTemplate agreementDetailDateViewcell;
        private DataTemplate agreementDetailEntryViewcell;
        private DataTemplate agreementDetailIdeaViewcell;
        private DataTemplate agreementDetailLocationViewcell;
        private DataTemplate agreementDetailTimespanViewcell;
        private DataTemplate agreementDetailFrequencyViewcell;
        private DataTemplate agreementDetailSwitchViewcell;
        private DataTemplate agreementDetailTogglePickerViewcell;
        private DataTemplate agreementDetailPercentageEntryViewcell;
        private DataTemplate agreementDetailSpitballMembersViewcell;
        private DataTemplate agreementDetailSpitballParticipationRightsViewcell;
        private DataTemplate agreementDetailSpitballMemberListViewcell;
        private DataTemplate agreementDetailTaskViewcell;

        /// <summary>
        /// Every template is built eagerly here, not on demand. Returning the same DataTemplate
        /// instance for a given row type lets the list treat rows of that type as sharing one
        /// template; making a new template on each call would break that match.
        /// </summary>
        public AgreementDetailTemplateSelector()
		{
            participationRightsDataTemplate = new DataTemplate(typeof(ParticipationRightsViewCell));
            agreementDetailTitleViewCell = new DataTemplate(typeof(AgreementDetailTitleViewCell));
            agreementDetailPickerViewCell = new DataTemplate(typeof(AgreementDetailPickerViewCell));
            agreementDetailEditorViewCell = new DataTemplate(typeof(AgreementDetailEditorViewCell));
            agreementDetailTimeFrame = new DataTemplate(typeof(AgreementDetailTimeFrame));
            agreementDetailPenaltyViewCell = new DataTemplate(typeof(AgreementDetailPenaltyViewCell));
            agreementDetailDealViewCell = new DataTemplate(typeof(AgreementDetailDealViewCell));
            addPictureViewCell = new DataTemplate(typeof(AddPictureViewCell));
            agreementDetailDateViewcell = new DataTemplate(typeof(AgreementDetailDateViewCell));
            agreementDetailEntryViewcell = new DataTemplate(typeof(AgreementDetailEntryViewCell));
            agreementDetailIdeaViewcell = new DataTemplate(typeof(AgreementDetailIdeaViewCell));
            agreementDetailLocationViewcell = new DataTemplate(typeof(AgreementDetailLocationViewCell));
            agreementDetailTimespanViewcell = new DataTemplate(typeof(AgreementDetailTimespanViewCell));
            agreementDetailFrequencyViewcell = new DataTemplate(typeof(AgreementDetailFrequencyPickerViewCell));
            agreementDetailSwitchViewcell = new DataTemplate(typeof(AgreementDetailSwitchViewCell));
            agreementDetailTogglePickerViewcell = new DataTemplate(typeof(AgreementDetailTogglePickerViewCell));
            agreementDetailPercentageEntryViewcell = new DataTemplate(typeof(AgreementDetailPercentageEntryViewCell));
            agreementDetailSpitballMembersViewcell = new DataTemplate(typeof(AgreementDetailSpitballMembersViewCell));
            agreementDetailSpitballParticipationRightsViewcell = new DataTemplate(typeof(AgreementDetailSpitballParticipationRights));
            agreementDetailSpitballMemberListViewcell = new DataTemplate(typeof(AgreementDetailSpitballMembersListViewCell));
            agreementDetailTaskViewcell = new DataTemplate(typeof(AgreementDetailTaskViewCell));
        }

        /// <summary>
        /// The result depends only on the item's Type string. The container argument is ignored.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A null item or any object that is not an Input gives a null result, so the list has
            // no template for that row.
            var input = item as Input;
            if (input == null)
                return null;

            // The parse result is not checked. After a failed parse, the switch runs on whatever
            // value the out variable holds. Matching follows the exact text of Type against the
            // AddOnSubType member names, for example "picker" selects the picker cell.
            AddOnSubType.TryParse(input.Type, out AddOnSubType type);
            switch (type)
            {
                // Several cases pair a subtype with a cell whose name differs from it. For
                // example, memberEditParticipation uses ParticipationRightsViewCell, and addMember
                // further down uses the deal cell. Keep these pairings as written when adding
                // cases.
                case AddOnSubType.memberEditParticipation:
                    return participationRightsDataTemplate;
                case AddOnSubType.title:
                    return agreementDetailTitleViewCell;
                case AddOnSubType.picker:
                    return agreementDetailPickerViewCell;
                case AddOnSubType.editor:
                    return agreementDetailEditorViewCell;
                case AddOnSubType.timeFrame:
                    return agreementDetailTimeFrame;
                case AddOnSubType.editorPenalty:
                    return agreementDetailPenaltyViewCell;
                case AddOnSubType.addMember:
                    return agreementDetailDealViewCell;
                case AddOnSubType.addPicture:
                    return addPictureViewCell;
                case AddOnSubType.date:
                    return agreementDetailDateViewcell;
                case AddOnSubType.entry:
                    return agreementDetailEntryViewcell;
                case AddOnSubType.ideaManager:
                    return agreementDetailIdeaViewcell;
                case AddOnSubType.addLocation:
                    return agreementDetailLocationViewcell;
                case AddOnSubType.timespan:
                    return agreementDetailTimespanViewcell;
                case AddOnSubType.frequencyPicker:
                    return agreementDetailFrequencyViewcell;
                case AddOnSubType.switchComponent:
                    return agreementDetailSwitchViewcell;
                case AddOnSubType.togglePicker:
                    return agreementDetailTogglePickerViewcell;
                case AddOnSubType.percentageEntry:
                    return agreementDetailPercentageEntryViewcell;
                case AddOnSubType.addSpitballMember:
                    return agreementDetailSpitballMembersViewcell;
                // memberChartMultiPage and addSpitballMember select different spitball cells: the
                // participation-rights view and the members view. memberSpitballList selects the
                // members list view.
                case AddOnSubType.memberChartMultiPage:
                    return agreementDetailSpitballParticipationRightsViewcell;
                case AddOnSubType.memberSpitballList:
                    return agreementDetailSpitballMemberListViewcell;
                case AddOnSubType.addTask:
                    return agreementDetailTaskViewcell;
                // Any subtype without its own case, including new AddOnSubType members added
                // later, renders as a title cell rather than leaving the row without a template.
                default:
                    return agreementDetailTitleViewCell;
            }

        }
    }
}
