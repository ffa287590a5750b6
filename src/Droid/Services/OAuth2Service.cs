// Stand-in for the providers' sign-in screens (Facebook, Google, LinkedIn), which cannot be had
// here. Instead of the provider's page it asks for the e-mail of the account to sign in as, through
// the dialogs the screen answers: an e-mail raises OnSuccess with a token naming that account,
// Cancel raises OnCancel, anything else OnError. The stand-in back end reads the account from the
// token, as the real one would ask the provider.
using System;
using Acr.UserDialogs;
using JalreVo.Services;

namespace JalreVo.Droid.Services
{
    public class OAuth2Service : IOAuth2Service
    {
        private const string TokenPrefix = "stand-in:";

        private readonly IUserDialogs _userDialogs;

        public event EventHandler<string> OnSuccess;

        public event EventHandler<string> OnError;

        public event EventHandler OnCancel;

        public OAuth2Service(IUserDialogs userDialogs)
        {
            _userDialogs = userDialogs;
        }

        public async void Authenticate(string clientId, string clientSecret,
            string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl)
        {
            var result = await _userDialogs.PromptAsync("E-mail of the account", authorizeUrl.Host, "Sign in", "Cancel", "e-mail");
            if (!result.Ok)
            {
                OnCancel?.Invoke(this, EventArgs.Empty);
            }
            else if (result.Text.Contains("@"))
            {
                OnSuccess?.Invoke(this, TokenPrefix + result.Text.Trim());
            }
            else
            {
                OnError?.Invoke(this, "No account was given.");
            }
        }
    }
}
