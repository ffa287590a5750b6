using JalreVo.Helpers;
using Xunit;

namespace JalreVo.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void EmailAndPasswordRulesTheAccountPagesRestOn()
        {
            var validation = new ValidationService();

            Assert.True(validation.ValidateEmail("ann.lee@x.example"));
            // An address with no dot in its domain is refused, and null is refused too.
            Assert.False(validation.ValidateEmail("ann.lee@x"));
            Assert.False(validation.ValidateEmail(null));

            // A password needs a letter and a digit, and may not contain an underscore. Eight
            // characters pass; six are too short.
            Assert.True(validation.ValidatePasswordStrength("abcdefg1"));
            Assert.False(validation.ValidatePasswordStrength("12345678"));
            Assert.False(validation.ValidatePasswordStrength("abc_efg1"));
            Assert.False(validation.ValidatePasswordStrength("abcde1"));
        }
    }
}
