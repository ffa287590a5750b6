using System.Collections.Generic;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// Sign-in with e-mail and password.
    /// </summary>
    public class UserAuthRequest
    {
        public string Email { get; set; }

        public string Password { get; set; }
    }

    /// <summary>
    /// Sign-in with a token from Facebook, Google or LinkedIn.
    /// </summary>
    public class UserSocialAuthRequest
    {
        public string AccessToken { get; set; }

        public string Email { get; set; }

        public string Firstname { get; set; }

        public string Surname { get; set; }

        public SocialAuthTypes SocialAuthType { get; set; }
    }

    /// <summary>
    /// Registration; the names follow the profile JSON (Member) so the server reads one shape.
    /// </summary>
    public class UserRegisterRequest
    {
        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string ConfirmPassword { get; set; }

        public string PhoneNumber { get; set; }

        public string CountryId { get; set; }

        public string StateName { get; set; }

        public string Region { get; set; }

        public string Occupation { get; set; }
    }

    public class ForgotPasswordPostRequest
    {
        public string Email { get; set; }
    }

    /// <summary>
    /// UserId and Code come from the reset link; the page adds the new password.
    /// </summary>
    public class ResetPasswordPostRequest
    {
        public string UserId { get; set; }

        public string Code { get; set; }

        public string Password { get; set; }

        public string ConfirmPassword { get; set; }
    }

    /// <summary>
    /// A first password for a user who signed up through a social login.
    /// </summary>
    public class SetPasswordRequest
    {
        public string NewPassword { get; set; }

        public string ConfirmPassword { get; set; }
    }

    /// <summary>
    /// UserId and Code from the e-mail confirmation link.
    /// </summary>
    public class ConfirmUserEmailPostRequest
    {
        public string UserId { get; set; }

        public string Code { get; set; }
    }

    public class ChangePasswordRequest
    {
        public string CurrentPassword { get; set; }

        public string NewPassword { get; set; }
    }

    /// <summary>
    /// Read on success and then discarded.
    /// </summary>
    public class ChangePasswordRequestResponse
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// The editable part of the signed-in user's profile.
    /// </summary>
    public class UserProfilePostRequest
    {
        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string Occupation { get; set; }

        public string Organization { get; set; }

        public string PhoneNumber { get; set; }

        public string CountryId { get; set; }

        public string StateName { get; set; }

        public string Region { get; set; }
    }

    /// <summary>
    /// The server's error body: {"Errors":["..."]}. Screens show the first entry.
    /// </summary>
    public class JalreVoApiError
    {
        public List<string> Errors { get; set; }
    }

    /// <summary>
    /// The invite the server made. Read and not used.
    /// </summary>
    public class UserInvitePostResponse
    {
    }
}
