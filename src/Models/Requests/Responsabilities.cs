/*
 * Links a responsibility, by id and text, to an agreement name and a user id.
 */
namespace JalreVo.Models.Requests
{
    public class Responsabilities
    {
        public string ResponsibilityId { get; set; }
        public string Responsibility { get; set; }
        public string AgreementName { get; set; }
        public string UserId { get; set; }
    }
}
