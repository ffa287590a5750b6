/*
 * Extends BaseAddOn with three string fields: agreement name, answers and add-on id.
 */
namespace JalreVo.Models.Requests
{
    public class Addon : BaseAddOn
    {
        public string AgreementName { get; set; }
        public string Answers { get; set; }
        public string AddonId { get; set; }
    }
}
