using System;
using System.Text.RegularExpressions;
using Xamarin.Essentials;

namespace JalreVo.Helpers
{
    public static class Config
    {
        public static String JalreVoApiHostName
        {
            get
            {
                return Regex.Replace(JalreVoApiUrl, @"^(?:http(?:s)?:\/\/)?(?:www(?:[0-9]+)?\.)?", string.Empty, RegexOptions.IgnoreCase).Replace(@"/", string.Empty);
            }
        }

        /// <summary>
        /// Static fields that are neither const nor readonly, so any code can reassign them at
        /// runtime.
        /// </summary>
        public static string AppName = "JalreVo";
        public static string AppCenter = "android=<APPCENTER_ANDROID_SECRET>;ios=<APPCENTER_IOS_SECRET>";
        public static string JalreVoApiUrl = "https://api.app.example";
        /// <summary>
        /// Paths only, each starting with "/" and holding no host.
        /// </summary>
        public static string UploadImageUrl = "/api/UserProfile/UploadProfilePicture";
        public static string UploadAggrementAttachment = "/api/AgreementAttachments";
        public static string UploadDiscussionBoardImageMessage = "/api/DiscussionBoardMessages/AddMessage";
        public static string UploadSignatureUrl = "/api/UserProfile/UploadSignature";

        public static string GoogleMapApiKey = "<GOOGLE_MAPS_API_KEY>";
        /// <summary>
        /// Host of the Places web service that GoogleMapsApiService asks, with no trailing slash.
        /// </summary>
        public static string GooglePlacesApiUrl = "https://maps.googleapis.com";
        
        public static string LinkedInClientID = "<LINKEDIN_CLIENT_ID>";
        public static string LinkedInClientSecret = "<LINKEDIN_CLIENT_SECRET>";
        public static string LinkedInAuthorizeUrl = "https://www.linkedin.com/oauth/v2/authorization";
        public static string LinkedInRedirectUrl = "https://portal-beta.app.example/linkedin-callback";
        public static string LinkedInAccessTokenUrl = "https://www.linkedin.com/oauth/v2/accessToken";

        /// <summary>
        /// Facebook and Google go through the same OAuth2 service in the implicit flow: the token
        /// comes back with the redirect, so no secret or token URL is kept on the device.
        /// </summary>
        public static string FacebookClientID = "<FACEBOOK_APP_ID>";
        public static string FacebookAuthorizeUrl = "https://www.facebook.com/dialog/oauth";
        public static string FacebookRedirectUrl = "https://portal-beta.app.example/facebook-callback";

        public static string GoogleClientID = "<GOOGLE_CLIENT_ID>";
        public static string GoogleAuthorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        public static string GoogleRedirectUrl = "https://portal-beta.app.example/google-callback";
    }
}
