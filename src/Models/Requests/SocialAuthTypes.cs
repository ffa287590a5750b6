/*
 * Social login providers; Undefined is 0, the value an unset field of this type holds.
 */
namespace JalreVo.Models.Requests
{
    public enum SocialAuthTypes
    {
        Undefined = 0,
        FacebookAuth = 1,
        GoogleAuth = 2,
        LinkedInAuth = 3
    }
}
