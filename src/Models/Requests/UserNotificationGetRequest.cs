/*
 * Holds a notification entry with change notification: each setter stores its value and reports it
 * through RaisePropertyChanged from BaseModel. String setters ignore a new value that matches the
 * old one regardless of case under the current culture; int, bool and DateTime setters skip on
 * exact equality. Picture and HasProfilePicture are derived from CreatorUserPicture on each read,
 * so that setter raises them too.
 */
using System;

namespace JalreVo.Models.Requests
{
    public  class UserNotificationGetRequest : BaseModel
    {
        private string _id;
        private string _userId;
        private string _user;
        private string _creatorUserPicture;
        private int _notificationType;
        private string _description;
        private bool _isRead;
        private string _creatorUser;
        private DateTime _notificationDate;
        private string _resourceId;

        public string Id
        {
            get { return this._id; }
            set
            {
                // Ids that differ only in letter case count as equal here, so such a change is not
                // stored and the old id is kept.
                if (string.Equals(this._id, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._id = value;
                this.RaisePropertyChanged(nameof(this.Id));
            }
        }

        public string UserId
        {
            get { return this._userId; }
            set
            {
                if (string.Equals(this._userId, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._userId = value;
                this.RaisePropertyChanged(nameof(this.UserId));
            }
        }

        public string User
        {
            get { return this._user; }
            set
            {
                if (string.Equals(this._user, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._user = value;
                this.RaisePropertyChanged(nameof(this.User));
            }
        }

        public string CreatorUserPicture
        {
            get { return this._creatorUserPicture; }
            set
            {
                if (string.Equals(this._creatorUserPicture, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._creatorUserPicture = value;
                // Raises the two derived properties before its own name; their getters read the
                // already updated field, so the order does not change the values seen.
                this.RaisePropertyChanged(nameof(this.Picture));
                this.RaisePropertyChanged(nameof(this.HasProfilePicture));
                this.RaisePropertyChanged(nameof(this.CreatorUserPicture));
            }
        }

        public int NotificationType
        {
            get { return this._notificationType; }
            set
            {
                if (this._notificationType == value) return;
                this._notificationType = value;
                this.RaisePropertyChanged(nameof(this.NotificationType));
            }
        }

        public string Description
        {
            get { return this._description; }
            set
            {
                if (string.Equals(this._description, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._description = value;
                this.RaisePropertyChanged(nameof(this.Description));
            }
        }

        public bool IsRead
        {
            get { return this._isRead; }
            set
            {
                // A repeated assignment of the same read state raises nothing, so listeners only
                // hear actual transitions between read and unread.
                if (this._isRead == value) return;
                this._isRead = value;
                this.RaisePropertyChanged(nameof(this.IsRead));
            }
        }

        public string CreatorUser
        {
            get { return this._creatorUser; }
            set
            {
                if (string.Equals(this._creatorUser, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._creatorUser = value;
                this.RaisePropertyChanged(nameof(this.CreatorUser));
            }
        }

        public DateTime NotificationDate
        {
            get { return this._notificationDate; }
            set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind is treated as unchanged and the stored Kind is kept.
                if (DateTime.Equals(this._notificationDate, value)) return;
                this._notificationDate = value;
                this.RaisePropertyChanged(nameof(this.NotificationDate));
            }
        }

        public string ResourceId
        {
            get { return this._resourceId; }
            set
            {
                // Like the other string fields, a resource id that changes only in case is not
                // stored.
                if (string.Equals(this._resourceId, value, StringComparison.CurrentCultureIgnoreCase)) return;
                this._resourceId = value;
                this.RaisePropertyChanged(nameof(this.ResourceId));
            }
        }

        public string Picture
        {
            get
            {
                // Uses the "ic_people_light" resource name only when the creator picture is null;
                // an empty string is returned unchanged.
                return this.CreatorUserPicture ?? "ic_people_light";
            }
        }

        public bool HasProfilePicture
        {
            // Tests for null only, so it agrees with the fallback in Picture: an empty picture
            // string still counts as present.
            get { return this.CreatorUserPicture != null; }
        }
    }
}
