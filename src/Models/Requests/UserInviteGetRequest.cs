/*
 * Holds one user invitation read from JSON with Newtonsoft.Json, plus display values derived from
 * its name and picture fields, with attributes from the PropertyChanged library tying those
 * derived properties to the fields they read.
 */
using Newtonsoft.Json;
using PropertyChanged;
using System;
using System.ComponentModel;

namespace JalreVo.Models.Requests
{
    public class UserInviteGetRequest : INotifyPropertyChanged
    {
        public string Id { get; set; }
        public int Status { get; set; }
        public string UserId { get; set; }  
        public string Firstname { get; set; }
        public string Surname { get; set; }
        public string Username { get; set; }
        public string Occupation { get; set; }
        public string Organization { get; set; }
        public string ProfilePicture { get; set; }
        public string SignaturePicture { get; set; }
        public object Agreement { get; set; }
        public object AgreementId { get; set; }
        public DateTime InvitationDate { get; set; }
        public object Description { get; set; }
        [AlsoNotifyFor("Firstname","Surname")]
        public string Fullname { get { return Firstname + " " + Surname; } }
        [AlsoNotifyFor("ProfilePicture", "HasProfilePicture")]
        public string Picture { get { return ProfilePicture != null ? ProfilePicture : "ic_people_light"; } }
        [AlsoNotifyFor("ProfilePicture")]
        public bool HasProfilePicture { get { return ProfilePicture != null; } }
        /// <summary>
        /// Kept out of JSON, so the expanded state stays local to the UI.
        /// </summary>
        [JsonIgnore]
        public bool IsExpanded { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
