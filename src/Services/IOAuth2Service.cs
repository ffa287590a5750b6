/*
 * OAuth2 login contract: Authenticate starts the flow, and the outcome arrives only through the
 * success, error or cancel events. Handlers must therefore be attached before Authenticate is
 * called.
 */
using System;

namespace JalreVo.Services
{
    public interface IOAuth2Service
    {
        void Authenticate(string clientId, string clientSecret,
            string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl);

        event EventHandler<string> OnSuccess;

        event EventHandler<string> OnError;

        event EventHandler OnCancel;
    }
}
