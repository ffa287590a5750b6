using System;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// One entry of an agreement's history log. Type is an AgreementHistoryLogsType value.
    /// </summary>
    public class HistoryLogDetailsGetResponse
    {
        public string Id { get; set; }

        public int Type { get; set; }

        public string Description { get; set; }

        public string CreatorUser { get; set; }

        public string CreatorUserPicture { get; set; }

        public DateTime CreatedDate { get; set; }
    }

    /// <summary>
    /// A party named in a history entry or an agreement row.
    /// </summary>
    public class HistoryLogMember
    {
        public string Name { get; set; }
    }
}
