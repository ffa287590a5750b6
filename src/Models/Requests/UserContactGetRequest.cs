/*
 * Holds a contact entry with change notification: each setter stores its value and reports it
 * through RaisePropertyChanged from BaseModel. String setters skip the update when the new value
 * equals the old one, ignoring case under the current culture, and numeric setters skip it on
 * exact equality. Fullname, Picture and HasProfilePicture have no setters; they are derived on
 * read, so the setters of their source fields also raise the derived names to keep bindings
 * current.
 */
using System;
using JalreVo.Models.Requests;

namespace JalreVo.Models.Requests
{
    public  class UserContactGetRequest : BaseModel
    {
        private string _userId;
        private string _firstname;
        private string _surname;
        private string _username;
        private string _occupation;
        private string _organization;
        private string _profilePicture;
        private string _signaturePicture;
        private string _phoneNumber;
        private int _agreementsCounter;
        private float _averageResponseTime;
        private int _messagesCounter;
        private int _counter;

        public string UserId
        {
            get { return this._userId; }
            set
            {
                // Case-insensitive equality means a value that differs only in case, such as "a1"
                // to "A1", is dropped and the old casing stays. Null equals null here, so setting
                // null over null does nothing, while null over a value stores and raises.
                if (string.Equals(this._userId, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._userId = value;
                this.RaisePropertyChanged(nameof(this.UserId));
            }
        }

        public string Firstname
        {
            get { return this._firstname; }
            set
            {
                if (string.Equals(this._firstname, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._firstname = value;
                // Fullname is raised before Firstname, but its getter reads the fields, which are
                // already updated, so a listener sees the new full name either way.
                this.RaisePropertyChanged(nameof(this.Fullname));
                this.RaisePropertyChanged(nameof(this.Firstname));
            }
        }

        public string Surname
        {
            get { return this._surname; }
            set
            {
                if (string.Equals(this._surname, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._surname = value;
                this.RaisePropertyChanged(nameof(this.Fullname));
                this.RaisePropertyChanged(nameof(this.Surname));
            }
        }

        public string Username
        {
            get { return this._username; }
            set
            {
                if (string.Equals(this._username, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._username = value;
                this.RaisePropertyChanged(nameof(this.Username));
            }
        }

        public string Occupation
        {
            get { return this._occupation; }
            set
            {
                if (string.Equals(this._occupation, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._occupation = value;
                this.RaisePropertyChanged(nameof(this.Occupation));
            }
        }

        public string Organization
        {
            get { return this._organization; }
            set
            {
                if (string.Equals(this._organization, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._organization = value;
                this.RaisePropertyChanged(nameof(this.Organization));
            }
        }

        public string Fullname
        {
            get
            {
                // Also writes Name, which is not declared in this class, on every read, so Name
                // only reflects the names after Fullname has been read. For example, Firstname "A"
                // and Surname "B" give "A B".
                Name = this.Firstname + " " + this.Surname;
                return Name;
            }
        }

        public string ProfilePicture
        {
            get { return this._profilePicture; }
            set
            {
                if (string.Equals(this._profilePicture, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._profilePicture = value;
                // Picture and HasProfilePicture both depend on this field, so they are raised here
                // along with ProfilePicture itself.
                this.RaisePropertyChanged(nameof(this.Picture));
                this.RaisePropertyChanged(nameof(this.HasProfilePicture));
                this.RaisePropertyChanged(nameof(this.ProfilePicture));
            }
        }

        public string SignaturePicture
        {
            get { return this._signaturePicture; }
            set
            {
                if (string.Equals(this._signaturePicture, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._signaturePicture = value;
                this.RaisePropertyChanged(nameof(this.SignaturePicture));
            }
        }

        public string PhoneNumber
        {
            get { return this._phoneNumber; }
            set
            {
                if (string.Equals(this._phoneNumber, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._phoneNumber = value;
                this.RaisePropertyChanged(nameof(this.PhoneNumber));
            }
        }

        public int AgreementsCounter
        {
            get { return this._agreementsCounter; }
            set
            {
                if (this._agreementsCounter == value) return;
                this._agreementsCounter = value;
                this.RaisePropertyChanged(nameof(this.AgreementsCounter));
            }
        }

        public float AverageResponseTime
        {
            get { return this._averageResponseTime; }
            set
            {
                // Exact float comparison: NaN never equals itself, so assigning NaN repeatedly
                // raises a notification on every assignment.
                if (this._averageResponseTime == value) return;
                this._averageResponseTime = value;
                this.RaisePropertyChanged(nameof(this.AverageResponseTime));
            }
        }

        public int MessagesCounter
        {
            get { return this._messagesCounter; }
            set
            {
                if (this._messagesCounter == value) return;
                this._messagesCounter = value;
                this.RaisePropertyChanged(nameof(this.MessagesCounter));
            }
        }

        public int Counter { get { return this._counter; } set
            {
                if (this._counter == value) return;
                this._counter = value;
                this.RaisePropertyChanged(nameof(this.Counter));
            }
        }

        public string Picture { get
            {
                // Falls back to the "ic_people_light" resource name only when no picture is set.
                // An empty string is not null, so it is returned as is and HasProfilePicture reads
                // true.
                return this.ProfilePicture ?? "ic_people_light";
            } }

        public bool HasProfilePicture { get
            {
                // Tests for null only, matching the fallback rule in Picture.
                return this.ProfilePicture != null;
            }
        }
    }
}
