/*
 * Holds one agreement history entry as read from JSON and adds display values for it. Each stored
 * property setter skips equal values and otherwise raises OnPropertyChanged from BaseModel, so
 * bound views refresh. The Members setter also announces MembersWith, because that text is built
 * from the list. The JsonIgnore properties are recomputed on every read. MembersWith joins the
 * member names, and the four status properties map the inherited integer Status to an image file,
 * a label and two colours through AgreementStatus.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using JalreVo.Helpers;

namespace JalreVo.Models.Requests
{
    public class AgreementHistoryGetResponse : BaseModel
    {
        /// <summary>
        /// Starts as the buy-and-sell image, so an entry shows a picture even when nothing is
        /// assigned; any assigned value, null included, replaces it.
        /// </summary>
        private string _picture = "ic_agreements_buy_and_sell.png";
        private string _creatorUser;
        private DateTime _createdDate;
        private string _lastModifiedUser;
        private DateTime _lastModifiedDate;
        private string _agreementId;
        private IList<HistoryLogMember> _members;

        public string Picture
        {
            set
            {
                // The static string.Equals is ordinal and treats two nulls as equal, so setting
                // the same text again, or null over null, raises nothing.
                if (string.Equals(_picture, value))
                {
                    return;
                }

                _picture = value;
                OnPropertyChanged(nameof(Picture));
            }
            get => _picture;
        }

        public string CreatorUser
        {
            set
            {
                if (string.Equals(_creatorUser, value))
                {
                    return;
                }

                _creatorUser = value;
                OnPropertyChanged(nameof(CreatorUser));
            }
            get => _creatorUser;
        }

        public DateTime CreatedDate
        {
            set
            {
                // DateTime.Equals compares ticks only, so two values that differ only in Kind
                // count as equal and raise no change.
                if (DateTime.Equals(_createdDate, value))
                {
                    return;
                }

                _createdDate = value;
                OnPropertyChanged(nameof(CreatedDate));
            }
            get => _createdDate;
        }

        public string LastModifiedUser
        {
            set
            {
                if (string.Equals(_lastModifiedUser, value))
                {
                    return;
                }

                _lastModifiedUser = value;
                OnPropertyChanged(nameof(LastModifiedUser));
            }
            get => _lastModifiedUser;
        }

        public DateTime LastModifiedDate
        {
            set
            {
                if (DateTime.Equals(_lastModifiedDate, value))
                {
                    return;
                }

                _lastModifiedDate = value;
                OnPropertyChanged(nameof(LastModifiedDate));
            }
            get => _lastModifiedDate;
        }

        public string AgreementId
        {
            set
            {
                if (string.Equals(_agreementId, value))
                {
                    return;
                }

                _agreementId = value;
                OnPropertyChanged(nameof(AgreementId));
            }
            get => _agreementId;
        }

        public IList<HistoryLogMember> Members
        {
            set
            {
                // For ordinary lists object.Equals is reference equality, so assigning a new list
                // with the same names still raises both notifications.
                if (Equals(Members, value))
                {
                    return;
                }

                _members = value;
                // MembersWith has no setter, so this is the only point where views learn that the
                // joined names changed; edits inside the current list raise nothing.
                OnPropertyChanged(nameof(MembersWith));
                OnPropertyChanged(nameof(Members));
            }
            get => _members;
        }

        [JsonIgnore]
        public string MembersWith
        {
            get
            {
                string result = "";

                // A null list reads as "No members", while an empty list skips the loop and
                // returns an empty string.
                if (Members is null)
                {
                    result = "No members";
                    return result;
                }

                for (int i = 0; i < Members.Count; i++)
                {
                    // Every name except the last gets a trailing comma and space, so members A, B
                    // and C give "A, B, C" with nothing after the final name.
                    if (i != Members.Count - 1)
                    {
                        result += Members[i].Name + ", ";
                    }
                    else
                    {
                        result += Members[i].Name;
                    }
                }

                return result;
            }
        }

        [JsonIgnore]
        public string StatusImage
        {
            get
            {
                // Status is the inherited integer, compared with AgreementStatus values cast to
                // int. Countered, Deleted and Suspended share the counter image, and any unlisted
                // code shows the waiting image.
                switch (Status)
                {
                    case (int)AgreementStatus.Drafted:
                        return "ic_agreements_drafted.png";
                    case (int)AgreementStatus.Active:
                        return "ic_agreements_agreed.png";
                    case (int)AgreementStatus.Countered:
                        return "ic_agreements_counter.png";
                    case (int)AgreementStatus.Expired:
                        return "ic_agreements_expired.png";
                    case (int) AgreementStatus.Deleted:
                        return "ic_agreements_counter.png";
                    case (int)AgreementStatus.Suspended:
                        return "ic_agreements_counter.png";
                    case (int)AgreementStatus.Waiting:
                        return "ic_agreements_waiting.png";
                    default:
                        return "ic_agreements_waiting.png";
                }
            }
        }

        [JsonIgnore]
        public string StatusText
        {
            get
            {
                // Unlisted codes read as "Waiting", matching the image fallback above, so an
                // unknown status looks exactly like a waiting one.
                switch (Status)
                {
                    case (int)AgreementStatus.Drafted:
                        return "Drafted";
                    case (int)AgreementStatus.Active:
                        return "Active";
                    case (int)AgreementStatus.Countered:
                        return "Countered";
                    case (int)AgreementStatus.Expired:
                        return "Expired";
                    case (int)AgreementStatus.Deleted:
                        return "Deleted";
                    case (int)AgreementStatus.Suspended:
                        return "Suspended";
                    case (int)AgreementStatus.Waiting:
                        return "Waiting";
                    default:
                        return "Waiting";
                }
            }
        }

        [JsonIgnore]
        public Color StatusTextColor
        {
            get
            {
                // Only Waiting gets the dark hex text colour; every other code, unknown ones
                // included, uses white.
                switch (Status)
                {
                    case (int)AgreementStatus.Waiting:
                        return Color.FromHex("#1E3358");
                    default:
                        return Color.White;
                }
            }
        }

        [JsonIgnore]
        public Color StatusColor
        {
            get
            {
                // Countered, Deleted and Suspended share one hex. Drafted, Expired and unknown
                // codes share gray. Active and Waiting each have their own colour.
                switch (Status)
                {
                    case (int)AgreementStatus.Drafted:
                        return Color.Gray;
                    case (int)AgreementStatus.Active:
                        return Color.FromHex("#2CB34B");
                    case (int)AgreementStatus.Countered:
                        return Color.FromHex("#BF5563");
                    case (int)AgreementStatus.Expired:
                        return Color.Gray;
                    case (int)AgreementStatus.Deleted:
                        return Color.FromHex("#BF5563");
                    case (int)AgreementStatus.Suspended:
                        return Color.FromHex("#BF5563");
                    case (int)AgreementStatus.Waiting:
                        return Color.FromHex("#FCB116");
                    default:
                        return Color.Gray;
                }
            }
        }
    }
}
