/*
 * Represents one person taking part in an agreement, filled from JSON, and derives the text,
 * pictures and colours that views bind to. Every stored property setter returns early when the
 * value is unchanged. Otherwise it stores the value, raises OnPropertyChanged for each computed
 * property built from it and then raises its own name, so labels such as Fullname, Location or
 * StatusColor refresh together with their inputs. Computed properties are recalculated on every
 * read, and most carry JsonIgnore so they stay out of serialized output. Fullname also writes the
 * inherited Name each time it is read.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;
using JalreVo.Helpers;
using JalreVo.Models.Entities;

namespace JalreVo.Models.Requests
{
    public class Member : BaseModel
    {
        private string _userId;
        private string _address;
        private string _firstname;
        private string _gender;
        private string _occupation;
        private string _organization;
        private string _region;
        private string _signature;
        private string _surname;
        private string _username;
        private string _countryId;
        private string _profilePicture;
        private string _countryName;
        private string _stateId;
        private string _stateName;
        private string _phoneNumber;
        private Counters _counters;
        private string _secretQuestion;
        private string _email;
        private IList<string> _activeBonds;
        private IList<string> _responsibilities;
        private bool _isFavorite;
        private int _userAgreementStatus;
        private string _userAgreementId;
        private MembershipOption _membershipOption;
        private object _startDate;
        private object _endDate;
        private int _stockQuantity;
        private Color _color;
        private bool _isPrefered;

        public string UserId
        {
            set
            {
                if (string.Equals(_userId, value))
                {
                    return;
                }

                _userId = value;
                // ShowDeleteIcon compares this id with Settings.UserId, so it is re-announced
                // whenever the id changes; a change to Settings.UserId raises nothing here.
                OnPropertyChanged(nameof(ShowDeleteIcon));
                OnPropertyChanged(nameof(UserId));
            }
            get => _userId;
        }

        public string Address
        {
            set
            {
                if (string.Equals(_address, value))
                {
                    return;
                }

                _address = value;
                OnPropertyChanged(nameof(Address));
            }
            get => _address;
        }

        public string Firstname
        {
            set
            {
                if (string.Equals(_firstname, value))
                {
                    return;
                }


                _firstname = value;
                // Both the full name and the responsibilities title concatenate the first name, so
                // each is announced; the Surname setter does the same.
                OnPropertyChanged(nameof(Fullname));
                OnPropertyChanged(nameof(ResponsibilitiesTitle));
                OnPropertyChanged(nameof(Firstname));
            }
            get => _firstname;
        }

        public string Gender
        {
            set
            {
                if (string.Equals(_gender, value))
                {
                    return;
                }


                _gender = value;
                OnPropertyChanged(nameof(Gender));
            }
            get => _gender;
        }

        public string Occupation
        {
            set
            {
                if (string.Equals(_occupation, value))
                {
                    return;
                }

                _occupation = value;
                OnPropertyChanged(nameof(Occupation));
            }
            get => _occupation;
        }

        public string Organization
        {
            set
            {
                if (string.Equals(_organization, value))
                {
                    return;
                }

                _organization = value;
                // OrganizationForList reads both Organization and CountryId, so either setter
                // announces it.
                OnPropertyChanged(nameof(OrganizationForList));
                OnPropertyChanged(nameof(Organization));
            }
            get => _organization;
        }

        public string Region
        {
            set
            {
                if (string.Equals(_region, value))
                {
                    return;
                }

                _region = value;
                // Location combines Region and StateName, and the StateName setter announces it as
                // well.
                OnPropertyChanged(nameof(Location));
                OnPropertyChanged(nameof(Region));
            }
            get => _region;
        }

        public string Signature
        {
            set
            {
                if (string.Equals(_signature, value))
                {
                    return;
                }

                _signature = value;
                OnPropertyChanged(nameof(SignaturePictureForAgreement));
                OnPropertyChanged(nameof(Signature));
            }
            get => _signature;
        }

        public string Surname
        {
            set
            {
                if (string.Equals(_surname, value))
                {
                    return;
                }


                _surname = value;
                OnPropertyChanged(nameof(Fullname));
                OnPropertyChanged(nameof(ResponsibilitiesTitle));
                OnPropertyChanged(nameof(Surname));
            }
            get => _surname;
        }

        public string Username
        {
            set
            {
                if (string.Equals(_username, value))
                {
                    return;
                }

                _username = value;
                OnPropertyChanged(nameof(Username));
            }
            get => _username;
        }

        public string CountryId
        {
            set
            {
                if (string.Equals(_countryId, value))
                {
                    return;
                }

                _countryId = value;
                OnPropertyChanged(nameof(OrganizationForList));
                OnPropertyChanged(nameof(CountryId));
            }
            get => _countryId;
        }

        public string ProfilePicture
        {
            set
            {
                if (string.Equals(_profilePicture, value))
                {
                    return;
                }

                _profilePicture = value;
                // Picture, AgreementCanvasPicture and HasProfilePicture all test this value for
                // null, so all three are refreshed with it.
                OnPropertyChanged(nameof(Picture));
                OnPropertyChanged(nameof(AgreementCanvasPicture));
                OnPropertyChanged(nameof(HasProfilePicture));
                OnPropertyChanged(nameof(ProfilePicture));
            }
            get => _profilePicture;
        }

        public string CountryName
        {
            set
            {
                if (string.Equals(_countryName, value))
                {
                    return;
                }

                _countryName = value;
                OnPropertyChanged(nameof(CountryName));
            }
            get => _countryName;
        }

        public string StateId
        {
            set
            {
                if (string.Equals(_stateId, value))
                {
                    return;
                }

                _stateId = value;
                OnPropertyChanged(nameof(StateId));
            }
            get => _stateId;
        }

        public string StateName
        {
            set
            {
                if (string.Equals(_stateName, value))
                {
                    return;
                }

                _stateName = value;
                OnPropertyChanged(nameof(Location));
                OnPropertyChanged(nameof(StateName));
            }
            get => _stateName;
        }

        public string PhoneNumber
        {
            set
            {
                if (string.Equals(_phoneNumber, value))
                {
                    return;
                }

                _phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
            get => _phoneNumber;
        }

        public Counters Counters
        {
            set
            {
                // When both values are non-null, object.Equals uses the Counters type's own
                // Equals; without an override that is reference equality, so a freshly
                // deserialized copy counts as a change.
                if (Equals(_counters, value))
                {
                    return;
                }

                _counters = value;
                OnPropertyChanged(nameof(Counters));
            }
            get => _counters;
        }

        public string SecretQuestion
        {
            set
            {
                if (string.Equals(_secretQuestion, value))
                {
                    return;
                }

                _secretQuestion = value;
                OnPropertyChanged(nameof(SecretQuestion));
            }
            get => _secretQuestion;
        }

        public string Email
        {
            set
            {
                if (string.Equals(_email, value))
                {
                    return;
                }

                _email = value;
                OnPropertyChanged(nameof(Email));
            }
            get => _email;
        }

        public IList<string> ActiveBonds
        {
            set
            {
                // The comparison goes by reference through the getter, so a new list with equal
                // items still notifies, while edits inside the current list notify nothing.
                if (Equals(ActiveBonds, value))
                {
                    return;
                }

                _activeBonds = value;
                OnPropertyChanged(nameof(ActiveBonds));
            }
            get => _activeBonds;
        }

        public IList<string> Responsibilities
        {
            set
            {
                if (Equals(Responsibilities, value))
                {
                    return;
                }

                _responsibilities = value;
                // The height and the bullet text are both derived from the list, so they are
                // announced before the list itself.
                OnPropertyChanged(nameof(ResponsibilitiesListHeight));
                OnPropertyChanged(nameof(ResponsibilitiesListReadOnly));
                OnPropertyChanged(nameof(Responsibilities));
            }
            get => _responsibilities;
        }

        public bool IsFavorite
        {
            set
            {
                if (_isFavorite == value)
                {
                    return;
                }

                _isFavorite = value;
                OnPropertyChanged(nameof(IsFavorite));
            }
            get => _isFavorite;
        }

        public int UserAgreementStatus
        {
            set
            {
                if (_userAgreementStatus == value)
                {
                    return;
                }

                _userAgreementStatus = value;
                // StatusColor and IsPending both switch on this code, so both are re-announced
                // with it.
                OnPropertyChanged(nameof(StatusColor));
                OnPropertyChanged(nameof(IsPending));
                OnPropertyChanged(nameof(UserAgreementStatus));
            }
            get => _userAgreementStatus;
        }

        public string UserAgreementId
        {
            set
            {
                if (string.Equals(_userAgreementId, value))
                {
                    return;
                }

                _userAgreementId = value;
                OnPropertyChanged(nameof(UserAgreementId));
            }
            get => _userAgreementId;
        }

        public MembershipOption MembershipOption
        {
            set
            {
                if (Equals(_membershipOption, value))
                {
                    return;
                }

                _membershipOption = value;
                OnPropertyChanged(nameof(MembershipOption));
            }
            get => _membershipOption;
        }

        public object StartDate
        {
            set
            {
                // StartDate and EndDate are typed object, so boxed values go through
                // object.Equals; two boxed equal DateTime values count as unchanged.
                if (Equals(_startDate, value))
                {
                    return;
                }

                _startDate = value;
                OnPropertyChanged(nameof(StartDate));
            }
            get => _startDate;
        }

        public object EndDate
        {
            set
            {
                if (Equals(_endDate, value))
                {
                    return;
                }

                _endDate = value;
                OnPropertyChanged(nameof(EndDate));
            }
            get => _endDate;
        }

        [JsonIgnore]
        public bool ShowDeleteIcon => UserId != Settings.UserId;

        [JsonIgnore]
        public Color StatusColor
        {
            get
            {
                // Only approved, countered and created members get a colour; every other code,
                // including 0 and pending, falls back to gray.
                switch (UserAgreementStatus)
                {
                    case (int)AgreementUserStatus.Approved:
                        return Color.FromHex("#2CB34B");
                    case (int)AgreementUserStatus.Countered:
                        return Color.FromHex("#BF5563");
                    case (int)AgreementUserStatus.Created:
                        return Color.FromHex("#FCB116");

                }

                return Color.Gray;
            }
        }

        [JsonIgnore]
        public bool IsPending => UserAgreementStatus == (int)AgreementUserStatus.Pending;

        [JsonIgnore]
        public string OrganizationForList
        {
            get
            {
                // A null or empty CountryId shows "[PENDING]" in place of the organization.
                // Otherwise Organization is returned as is, even when it is null or empty.
                if (String.IsNullOrEmpty(CountryId))
                {
                    return "[PENDING]";
                }

                return Organization;
            }
        }

        [JsonIgnore]
        public string Fullname
        {
            get
            {

                // Concatenation treats null parts as empty text, so first name "A" with a null
                // surname gives "A ", and two nulls give a single space; the result is never null.
                // The assignment updates the inherited Name only when Fullname is read.
                Name = Firstname + " " + Surname;

                return Name;
            }

        }

        [JsonIgnore]
        public string Picture
        {
            get
            {
                // Only null selects the placeholder; an empty string is returned unchanged.
                if (ProfilePicture is null)
                {
                    return "ic_people_secondary";
                }

                return ProfilePicture;
            }
        }

        [JsonIgnore]
        public string AgreementCanvasPicture
        {
            get
            {
                // Follows the same null-only rule as Picture, with a different placeholder for the
                // agreement canvas.
                if (ProfilePicture is null)
                {
                    return "ic_canvas_member_default";
                }

                return ProfilePicture;
            }
        }

        [JsonIgnore]
        public string AgreementDetailsPlaceHolder => "ic_people_light";

        /// <summary>
        /// True for any non-null value, empty text included, which matches the null test in
        /// Picture.
        /// </summary>
        [JsonIgnore]
        public bool HasProfilePicture => !(ProfilePicture is null);

        [JsonIgnore]
        public string Location
        {
            get
            {
                // Region "R" with StateName "S" gives "R, S". Either one alone gives just that
                // one, and neither gives an empty string, so the result is never null.
                if (!String.IsNullOrEmpty(Region))
                {
                    if (!String.IsNullOrEmpty(StateName))
                    {
                        return Region + ", " + StateName;
                    }

                    return Region ?? "";
                }

                if (!String.IsNullOrEmpty(StateName))
                {
                    return StateName ?? "";
                }

                return String.Empty;
            }
        }

        [JsonIgnore]
        public string SignaturePictureForAgreement
        {
            get
            {
                // Returns the raw Signature text; the Signature setter raises this name so
                // bindings to it refresh.
                return Signature;
            }
        }

        public int StockQuantity
        {
            set
            {
                if (_stockQuantity == value)
                {
                    return;
                }

                _stockQuantity = value;
                OnPropertyChanged(nameof(StockQuantity));
            }
            get => _stockQuantity;
        }

        [JsonIgnore]
        public Color Color
        {
            // JsonIgnore keeps this colour out of JSON, so it is only ever assigned in code and
            // starts as the default Color value.
            set
            {
                if (_color == value)
                {
                    return;
                }

                _color = value;
                OnPropertyChanged(nameof(Color));
            }
            get => _color;
        }

        public bool IsPrefered
        {
            set
            {
                if (_isPrefered == value)
                {
                    return;
                }

                _isPrefered = value;
                OnPropertyChanged(nameof(IsPrefered));
            }
            get => _isPrefered;
        }


        /// <summary>
        /// This property has no JsonIgnore, so serializing a Member writes the title and, through
        /// Fullname, also resets Name. First name "A" with surname "B" reads "A B
        /// Responsibilities".
        /// </summary>
        public string ResponsibilitiesTitle => Fullname + " Responsibilities";

        [JsonIgnore]
        public int ResponsibilitiesListHeight
        {
            get
            {
                if (!(Responsibilities is null))
                {
                    // Allows 55 per entry, so three responsibilities give 165; an empty list and a
                    // null list both give 0.
                    return Responsibilities.Count * 55;
                }

                return 0;
            }
        }

        [JsonIgnore]
        public string ResponsibilitiesListReadOnly
        {
            get
            {
                var str = "";
                if (!(Responsibilities is null))
                {
                    foreach (var responsability in Responsibilities)
                    {
                        // Each entry gets a leading bullet and a trailing newline, so ["x", "y"]
                        // becomes "•x\n•y\n", ending with a newline. Null and empty lists give an
                        // empty string.
                        str += "•" + responsability + "\n";
                    }
                    return str;
                }

                return str;
            }
        }
    }
}
