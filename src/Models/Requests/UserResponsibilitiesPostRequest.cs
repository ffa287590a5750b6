/*
 * Carries a request that pairs a user agreement id with its responsibilities, plus a
 * Responsibility model holding a single description.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace JalreVo.Models.Requests
{
    public class UserResponsibilitiesPostRequest : INotifyPropertyChanged
    {
        public string UserAgreementId { get; set; }       
        /// <summary>
        /// Entries are plain strings, not Responsibility objects.
        /// </summary>
        public IList<string> Responsibilities { get; set; }       

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class Responsibility : INotifyPropertyChanged
    {
        public string Description { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
