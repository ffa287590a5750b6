/*
 * Enumerates the kinds of add-on sub-items. Each has an explicit integer value, and the regular
 * kinds run consecutively from 0 to 31.
 */
namespace JalreVo.Helpers
{
    public enum AddOnSubType
    {
        /// <summary>
        /// notSupported and title sit at 1000 and 1001, outside the 0 to 31 range, so they can't
        /// collide with a regular kind added later at 32 or above.
        /// </summary>
        notSupported = 1000,
        title = 1001,
        memberChart = 0,
        memberList = 1,
        memberEditParticipation = 2,
        addMember = 3,
        addParticipantMember = 4,
        addIdea = 5,
        ideaList = 6,
        ideaListWithMember = 7,
        addTask = 8,
        taskList = 9,
        addSpitballMember = 10,
        memberSpitballList = 11,
        memberSpitballEditParticipation = 12,
        memberChartMultiPage = 13,
        simpleText = 14,
        addPicture = 15,
        editor = 16,
        picker = 17,
        timeFrame = 18,
        divisorLine = 19,
        addPicturePreview = 20,
        editorPenalty = 21,
        date = 22,
        entry = 23,
        addLocation = 24,
        location = 25,
        switchComponent = 26,
        timespan = 27,
        frequencyPicker = 28,
        togglePicker = 29,
        percentageEntry = 30,
        ideaManager = 31
    }
}
