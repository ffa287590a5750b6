/*
 * Exposes stored app preferences and login data as static properties backed by the Plugin.Settings
 * key-value store. Each getter reads its key and falls back to a per-key default when nothing has
 * been stored. Each setter writes straight through to the store, so there is no in-memory copy to
 * keep in sync. Setting the auth token also stores a bearer form under a second key, and this is
 * the only setter that writes two keys.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;

namespace JalreVo.Helpers
{
    /// <summary>
    /// This is the Settings class. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Fetched on every access rather than cached, so every property uses whatever store
        /// CrossSettings.Current returns at that moment.
        /// </summary>
        private static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        #region Setting Constants

        private const string SettingsKey = "settings_key";
        private static readonly string SettingsDefault = string.Empty;   

        private const string IsFirstTimeKey = "is_first_time_key";
        /// <summary>
        /// IsFirstTime reads as true until something stores false under this key.
        /// </summary>
        private static readonly bool IsFirstTimeDefault = true;

        private const string UserAuthTokenKey = "user_auth_token";
        private static readonly string UserAuthTokenDefault = string.Empty;

        private const string UserIdKey = "user_id";
        private static readonly string UserIdDefault = string.Empty;

        private const string UserAuthTokenExpirationKey = "user_auth_token_expiration";
        /// <summary>
        /// Evaluated once, when the class's static fields are initialised, so an expiration that
        /// was never stored reads as that fixed moment rather than the current time at each read.
        /// </summary>
        private static readonly DateTime UserAuthTokenExpirationDefault = DateTime.Now;

        private const string UserAuthBearerTokenKey = "user_auth_bearer_token";
        private static readonly string UserAuthBearerTokenDefault = string.Empty;

        private const string UserSubscriptionKey = "user_subscription";
        /// <summary>
        /// With no stored value, both subscription properties read as 1.
        /// </summary>
        private static readonly int UserSubscriptionDefault = 1;

        private const string UserSubscriptionLevelKey = "user_subscription_level";
        private static readonly int UserSubscriptionLevelDefault = 1;

        #endregion


        public static string GeneralSettings
        {
            get => AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(SettingsKey, value);
        }

        public static string UserId
        {
            get => AppSettings.GetValueOrDefault(UserIdKey, UserIdDefault);
            set => AppSettings.AddOrUpdateValue(UserIdKey, value);
        }

        public static bool IsFirstTime
        {
            get => AppSettings.GetValueOrDefault(IsFirstTimeKey, IsFirstTimeDefault);
            set => AppSettings.AddOrUpdateValue(IsFirstTimeKey, value);
        }

        public static string UserAuthToken
        {
            get => AppSettings.GetValueOrDefault(UserAuthTokenKey, UserAuthTokenDefault);
            set {
                // The raw token is stored first, and then the bearer setter runs with the same
                // value, so assigning "abc" leaves "abc" under user_auth_token and "Bearer abc"
                // under user_auth_bearer_token.
                AppSettings.AddOrUpdateValue(UserAuthTokenKey, value);
                UserAuthBearerToken = value;
            }
        }

        public static DateTime UserAuthTokenExpiration
        {
            get => AppSettings.GetValueOrDefault(UserAuthTokenExpirationKey, UserAuthTokenExpirationDefault);
            set => AppSettings.AddOrUpdateValue(UserAuthTokenExpirationKey, value);
        }

        public static string UserAuthBearerToken
        {
            get => AppSettings.GetValueOrDefault(UserAuthBearerTokenKey, UserAuthBearerTokenDefault);
            // The prefix is added on every write, so pass the raw token: setting "Bearer abc" here
            // stores "Bearer Bearer abc", and an empty value stores "Bearer ".
            set => AppSettings.AddOrUpdateValue(UserAuthBearerTokenKey, "Bearer "+value);
        }

        public static int UserSubscription
        {
            get => AppSettings.GetValueOrDefault(UserSubscriptionKey, UserSubscriptionDefault);
            set => AppSettings.AddOrUpdateValue(UserSubscriptionKey, value);
        }

        public static int UserSubscriptionLevel
        {
            get => AppSettings.GetValueOrDefault(UserSubscriptionLevelKey, UserSubscriptionLevelDefault);
            set => AppSettings.AddOrUpdateValue(UserSubscriptionLevelKey, value);
        }

    }
}
