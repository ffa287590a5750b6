using System;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// Body of creating (POST) and editing (PUT) an agreement.
    /// </summary>
    public class AgreementPostRequest
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }

    /// <summary>
    /// The agreement the server made or changed; only its header fields are read.
    /// </summary>
    public class AgreementPostRequestResponse
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
