/*
 * Carries a user's identity, contact and location details as string properties, plus a nested
 * Counters object for that user's tallies. Country and state are each held twice, as an id and as
 * a name, and nothing here keeps either pair in step. Counters stays null until something assigns
 * it, so readers must allow for that.
 */
using System.ComponentModel;
using PropertyChanged;

namespace JalreVo.Models
{
    public class Creator : INotifyPropertyChanged
    {
        public string UserId { get; set; }

        public string Address { get; set; }

        public string Firstname { get; set; }

        public string Gender { get; set; }

        public string Occupation { get; set; }

        public string Region { get; set; }

        public string Signature { get; set; }

        public string Surname { get; set; }

        public string Username { get; set; }

        public string CountryId { get; set; }

        public string ProfilePicture { get; set; }

        public string CountryName { get; set; }

        public string StateId { get; set; }

        public string StateName { get; set; }

        public string PhoneNumber { get; set; }

        public Counters Counters { get; set; }

        public string Email { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
