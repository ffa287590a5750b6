/*
 * Plain JSON data holders for a discussion board and its user, with two display properties on the
 * user that are computed on read and never serialized.
 */
using Newtonsoft.Json;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// Summary description for DiscussionBoardGetResponse.
    /// </summary>
    public class DiscussionBoardGetResponse
    {
        public string DiscussionBoardId { get; set; }

        public int DiscussionBoardType { get; set; }

        public string AgreementId { get; set; }
    }

    /// <summary>
    /// Summary description for DiscussionBoardUser.
    /// </summary>
    public class DiscussionBoardUser
    {
        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string ProfilePicture { get; set; }

        [JsonIgnore]
        public string Fullname
        {
            // A null part becomes empty, so a missing Surname gives the first name followed by a
            // trailing space.
            get { return $"{Firstname} {Surname}"; }
        }

        [JsonIgnore]
        public string Picture
        {
            // Falls back to the default image name only on null; an empty string is returned as
            // is.
            get { return ProfilePicture ?? "ic_people_light"; }
        }
    }
}
