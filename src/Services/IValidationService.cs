/*
 * Checks email format and password strength, each returning true or false.
 */
namespace JalreVo.Services
{
    public interface IValidationService
    {
        bool ValidateEmail(string email);

        bool ValidatePasswordStrength(string password);
    }
}
