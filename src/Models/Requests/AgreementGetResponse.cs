using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using JalreVo.Helpers;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// One row of the agreements list and calendar. Pages that open an agreement often get one
    /// built with only an Id and load the details themselves.
    /// </summary>
    public class AgreementGetResponse
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Picture { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// The server sends the number; the enum has the same values.
        /// </summary>
        public AgreementStatus Status { get; set; }

        public bool IsOwner { get; set; }

        public bool IsFavorite { get; set; }

        public IList<HistoryLogMember> Members { get; set; }

        /// <summary>
        /// The other parties' names for the list rows, e.g. "Ann Lee, Bob Roe".
        /// </summary>
        [JsonIgnore]
        public string MembersWith => Members == null ? "" : string.Join(", ", Members.Select(m => m.Name));
    }
}
