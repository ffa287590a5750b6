/*
 * Bundles an add-on id, an agreement id and the answers text into one object, filled by the
 * constructor from its three arguments.
 */
namespace JalreVo.Models.Requests
{
    public class PostAggrementAddOn
    {
        public PostAggrementAddOn(string  addOnId, string agreementId, string answers)
        {
            AddonId = addOnId;
            AgreementId = agreementId;
            Answers = answers;
        }

        public string AddonId { get; set; }
        public string AgreementId { get; set; }
        public string Answers { get; set; }
    }
}
