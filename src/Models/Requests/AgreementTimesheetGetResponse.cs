using System.Collections.Generic;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// An agreement's timesheet as Views/Timesheet/AgreementTimesheetPage shows it: how long it has
    /// run, its most active member's picture, its counts and each member's response time.
    /// </summary>
    public class AgreementTimesheetGetResponse
    {
        public string AgreementSessionDuration { get; set; }
        public string Picture { get; set; }
        public int AddonsCount { get; set; }
        public int DiscussionBoardMessagesCount { get; set; }
        public int CounteredCount { get; set; }
        public List<UserAgreementResponseTime> UsersAgreementResponsesTime { get; set; }
    }

    public class UserAgreementResponseTime
    {
        public string Picture { get; set; }
        public string ResponseTime { get; set; }
    }
}
