/*
 * Holds a user profile as plain settable properties, with counts kept in a nested Counters object
 * and bonds and responsibilities kept as string lists.
 */
using System.Collections.Generic;

namespace JalreVo.Models.Requests
{
    public class Creator
    {
        public string UserId { get; set; }
        public string Address { get; set; }
        public string Firstname { get; set; }
        public string Gender { get; set; }
        public string Occupation { get; set; }
        public string Organization { get; set; }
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
        public string SecretQuestion { get; set; }
        public string Email { get; set; }
        public IList<string> ActiveBonds { get; set; }
        public IList<string> Responsibilities { get; set; }
        /// <summary>
        /// Computed on each read by joining the two name parts with one space; a null part becomes
        /// empty, so "A" with a null Surname gives "A " and both null gives " ".
        /// </summary>
        public string FullName { get { return this.Firstname + " " + this.Surname; } }
    }
}
