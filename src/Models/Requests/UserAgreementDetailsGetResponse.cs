/*
 * Holds one agreement's details as read from JSON, with its creator, members, add-ons, attachments
 * and discussion boards, and adds computed values for display. The computed properties carry
 * JsonIgnore and are rebuilt on each read. Member finds the entry in Members whose UserId equals
 * Settings.UserId, and the title and responsibility properties build on Creator or on that Member.
 * This class raises no change notifications, so views see new values only when they read again.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using JalreVo.Helpers;

namespace JalreVo.Models.Requests
{
    public class UserAgreementDetailsGetResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string  Description { get; set; }
        public int  Status { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsOwner { get; set; }
        public  Member Creator { get; set; }
        public  ObservableCollection<Addon> Addons { get; set; }
        public IList<Attachment>  Attachments { get; set; }
        public IList<Member> Members { get; set; }
        public IList<DiscussionBoard> DiscussionBoards { get; set; }
        public DateTime ActivatedDate { get; set; }
        public string firstAddonIcon  { get; set; }

        [JsonIgnore]
        public string Picture
        {
            // A null firstAddonIcon falls back to the buy-and-sell image; an empty string is
            // returned as is.
            get => firstAddonIcon??"ic_agreements_buy_and_sell.png";

            // The setter stores the value as the first add-on icon.
            set => firstAddonIcon = value;
        }

        [JsonIgnore]
        public Member Member
        {
            get
            {
                if (!(Members is null))
                {
                    // Returns null when no member matches the signed-in user, as for a null Members list.
                    return Members.FirstOrDefault(foundMember => Equals(foundMember.UserId, Settings.UserId));
                }
                return null;
            }
        }

        [JsonIgnore]
        public string CreatorResponsabilitiesTitle
        {
            get
            {
                // Without a creator the title is empty. With one it reuses Fullname, which also
                // refreshes the creator's Name.
                if (Creator != null)
                {
                    return Creator.Fullname + " Responsibilities";
                }
                return string.Empty;
            }
        }

        [JsonIgnore]
        public string MemberResponsabilitiesTitle
        {
            get
            {
                // Member searches Members again on every read, so here the search runs twice: once
                // for the null test and once for the name.
                if (Member != null)
                {
                    return Member.Fullname + " Responsibilities";
                }
                return string.Empty;
            }
        }

        [JsonIgnore]
        public ObservableCollection<string> CreatorResponsabilities
        {
            get
            {
                if (Creator != null && Creator.Responsibilities != null)
                {
                    // The ObservableCollection constructor copies the list, so each read returns a
                    // new collection, and edits to it leave Creator.Responsibilities unchanged.
                    return new ObservableCollection<string>(Creator.Responsibilities);
                }
                // A missing creator or list gives an empty collection, never null.
                return new ObservableCollection<string>();
            }
        }

        [JsonIgnore]
        public ObservableCollection<string> MemberResponsabilities
        {
            get
            {
                // Follows the same copy rule as for the creator; Member is searched again for each
                // part of the test and for the copy.
                if (Member !=null && Member.Responsibilities != null)
                {
                   return new ObservableCollection<string>(Member.Responsibilities);
                }
                return new ObservableCollection<string>();
            }
        }
    }

    /// <summary>
    /// Links a discussion board id and its integer type to an agreement id.
    /// </summary>
    public class DiscussionBoard
    {
        public string DiscussionBoardId { get; set; }

        public int DiscussionBoardType { get; set; }

        public string AgreementId { get; set; }
    }
}
