/*
 * Stores the access token, username, email, password and token expiry as key-value pairs in the
 * Plugin.Settings store. Each property reads and writes straight through CrossSettings.Current
 * with no caching, so a value set here is what the next get returns.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace ElriVia.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Resolved on every access, so each read and write goes to the current platform store.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        #region Setting Constants

        private const string AccessTokenKey = "AccessToken";
        /// <summary>
        /// An empty string is returned for any of these string keys that was never written.
        /// </summary>
        private static readonly string AccessTokenDefault = string.Empty;

        private const string UsernameKey = "Username";
        private static readonly string UsernameDefault = string.Empty;
        private const string EmailKey = "Email";
        private static readonly string EmailDefault = string.Empty;
        private const string PasswordKey = "Password";
        private static readonly string PasswordDefault = string.Empty;
        #endregion

        public static string AccessToken
        {
            get => AppSettings.GetValueOrDefault(AccessTokenKey, AccessTokenDefault);
            set => AppSettings.AddOrUpdateValue(AccessTokenKey, value);
        }

        public static string Username
        {
            get => AppSettings.GetValueOrDefault(UsernameKey, UsernameDefault);
            set => AppSettings.AddOrUpdateValue(UsernameKey, value);
        }

        public static string Email
        {
            get => AppSettings.GetValueOrDefault(EmailKey, EmailDefault);
            set => AppSettings.AddOrUpdateValue(EmailKey, value);
        }
        public static string Password
        {
            get => AppSettings.GetValueOrDefault(PasswordKey, PasswordDefault);
            set => AppSettings.AddOrUpdateValue(PasswordKey, value);
        }

        public static DateTime AccessTokenExpirationDate
        {
            // When never set, the getter returns the current UTC time, so an unset expiry reads as
            // expiring right now and a later read returns a later time.
            get => AppSettings.GetValueOrDefault(nameof(AccessTokenExpirationDate), DateTime.UtcNow);
            set => AppSettings.AddOrUpdateValue(nameof(AccessTokenExpirationDate), value);
        }
    }
}
