/*
 * Carries the single Message text returned after a secret-question change.
 */
namespace JalreVo.Models.Requests
{
    public class ChangeSecretQuestionPostResponse
    {
        public string Message { get; set; }
    }
}
