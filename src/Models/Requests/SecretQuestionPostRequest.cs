/*
 * Carries a chosen secret question and its answer as two strings.
 */
namespace JalreVo.Models.Requests
{
    public class SecretQuestionPostRequest
    {
        public string SecretQuestion { get; set; }
        public string SecretAnswer { get; set; }
    }
}
