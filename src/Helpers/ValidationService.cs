/*
 * Checks email format and password strength with regular expressions; null or empty input fails
 * both checks.
 */
using System;
using System.Text.RegularExpressions;
using JalreVo.Services;

namespace JalreVo.Helpers
{
    public class ValidationService : IValidationService
    {
        public bool ValidateEmail(string InputEmail)
        {
            if (String.IsNullOrEmpty(InputEmail))
            {
                return false;
            }
            else
            {
                var emailPattern = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,24})+)$"); //-- Here The Set Min & Max Length for TLDs.
                Match match = emailPattern.Match(InputEmail);
                if (match.Success)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool ValidatePasswordStrength(string InputPassword)
        {
            if (String.IsNullOrEmpty(InputPassword))
            {
                return false;
            }
            else
            {
                // Needs at least 8 characters, all of them letters, digits or non-word characters,
                // including a digit and a letter or symbol: "abc12345" passes, while "12345678"
                // and "abcdefgh" fail.
                var passwordPattern = new Regex(@"^(?=.*[A-Za-z\W])(?=.*\d)[A-Za-z\d\W]{8,}$");
                Match match = passwordPattern.Match(InputPassword);
                if (match.Success)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }

    }
}
