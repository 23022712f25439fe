/*
 * Keeps the user's profile and session values as key/value pairs in the platform settings store
 * from CrossSettings.Current, and keeps the password alone in Xamarin.Essentials SecureStorage.
 * Each other property reads through GetValueOrDefault with its own key and default, and writes
 * through AddOrUpdateValue. A key that was never written therefore reads back as its default
 * instead of failing. ClearEverything empties both stores together, while RemoveUserName drops
 * only the user name entry.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace MiroVio
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        #region Setting Constants

        /// <summary>
        /// These key strings are what the store uses to find each value, so renaming one leaves any
        /// value saved under the old key unreachable, and its property then reads back its default.
        /// </summary>
        private const string FullNameKey = "fullname_key";
        private static readonly string FullNameDefault = string.Empty;
        public static string FullName
        {
            // A key that was never written returns FullNameDefault, an empty string rather than
            // null, and the properties below that follow this pattern behave the same way.
            get => AppSettings.GetValueOrDefault(FullNameKey, FullNameDefault);
            set => AppSettings.AddOrUpdateValue(FullNameKey, value);
        }

        private const string FirstNameKey = "firstname_key";
        private static readonly string FirstNameDefault = string.Empty;
        public static string FirstName
        {
            get => AppSettings.GetValueOrDefault(FirstNameKey, FirstNameDefault);
            set => AppSettings.AddOrUpdateValue(FirstNameKey, value);
        }

        private const string LastNameKey = "lastname_key";
        private static readonly string LastNameDefault = string.Empty;
        public static string LastName
        {
            get => AppSettings.GetValueOrDefault(LastNameKey, LastNameDefault);
            set => AppSettings.AddOrUpdateValue(LastNameKey, value);
        }

        private const string GenderKey = "gender_key";
        private static readonly string GenderDefault = string.Empty;
        public static string Gender
        {
            get => AppSettings.GetValueOrDefault(GenderKey, GenderDefault);
            set => AppSettings.AddOrUpdateValue(GenderKey, value);
        }

        private const string ProfileImageKey = "profileimage_key";
        private static readonly string ProfileImageDefault = string.Empty;
        public static string ProfileImage
        {
            get => AppSettings.GetValueOrDefault(ProfileImageKey, ProfileImageDefault);
            set => AppSettings.AddOrUpdateValue(ProfileImageKey, value);
        }

        private const string CNumberKey = "cnumber_key";
        private static readonly string CNumberDefault = string.Empty;
        public static string CNumber
        {
            get => AppSettings.GetValueOrDefault(CNumberKey, CNumberDefault);
            set => AppSettings.AddOrUpdateValue(CNumberKey, value);
        }

        private const string EmailKey = "email_key";
        private static readonly string EmailDefault = string.Empty;
        public static string Email
        {
            get => AppSettings.GetValueOrDefault(EmailKey, EmailDefault);
            set => AppSettings.AddOrUpdateValue(EmailKey, value);
        }

        private const string DOBKey = "dob_key";
        /// <summary>
        /// Being static readonly, this default is captured once, when the class is first
        /// initialised. A missing DOB therefore reads back as that moment every time, not as the
        /// time of each read.
        /// </summary>
        private static readonly DateTime DOBDefault = DateTime.Now;
        public static DateTime DOB
        {
            get => AppSettings.GetValueOrDefault(DOBKey, DOBDefault);
            set => AppSettings.AddOrUpdateValue(DOBKey, value);
        }

        private const string PAddressKey = "paddress_key";
        private static readonly string PAddressDefault = string.Empty;
        public static string PAddress
        {
            get => AppSettings.GetValueOrDefault(PAddressKey, PAddressDefault);
            set => AppSettings.AddOrUpdateValue(PAddressKey, value);
        }

        private const string UserIdKey = "userid_key";
        private static readonly int UserIdDefault = 0;
        /// <summary>
        /// The store holds a plain int while the property type is nullable. A missing key reads
        /// back as 0, so the getter never returns null.
        /// </summary>
        public static int? UserId
        {
            get => AppSettings.GetValueOrDefault(UserIdKey, UserIdDefault);
            // Assigning null stores UserIdDefault instead. For example, after UserId = null,
            // reading UserId gives 0, which cannot be told apart from a stored 0.
            set => AppSettings.AddOrUpdateValue(UserIdKey, value ?? UserIdDefault);
        }

        private const string OccupationKey = "occupation_key";
        private static readonly string OccupationDefault = string.Empty;
        public static string Occupation
        {
            get => AppSettings.GetValueOrDefault(OccupationKey, OccupationDefault);
            set => AppSettings.AddOrUpdateValue(OccupationKey, value);
        }

        private const string UserNameKey = "username_key";
        private static readonly string UserNameDefault = string.Empty;
        public static string UserName
        {
            get => AppSettings.GetValueOrDefault(UserNameKey, UserNameDefault);
            set => AppSettings.AddOrUpdateValue(UserNameKey, value);
        }

        private const string PasswordKey = "password_key";
        private static readonly string PasswordDefault = string.Empty;
        public static string Password
        {
            // The asynchronous SecureStorage read is blocked on with .Result, so the caller waits
            // until it finishes. A missing entry comes back null and is turned into an empty
            // string, and an error from the read surfaces wrapped in an AggregateException.
            get => SecureStorage.GetAsync(PasswordKey).Result ?? PasswordDefault;
            // The setter blocks with Wait until the secure write has completed, so a read made
            // right after the assignment sees the new value.
            set => SecureStorage.SetAsync(PasswordKey, value).Wait();
        }

        private const string AccessTokenKey = "accesstoken_key";
        private static readonly string AccessTokenDefault = string.Empty;
        public static string AccessToken
        {
            get => AppSettings.GetValueOrDefault(AccessTokenKey, AccessTokenDefault);
            set => AppSettings.AddOrUpdateValue(AccessTokenKey, value);
        }

        private const string SessionIdKey = "sessionid_key";
        private static readonly string SessionIdDefault = string.Empty;
        public static string SessionId
        {
            get => AppSettings.GetValueOrDefault(SessionIdKey, SessionIdDefault);
            set => AppSettings.AddOrUpdateValue(SessionIdKey, value);
        }

        private const string UserChannelKey = "userchannel_key";
        private static readonly string UserChannelDefault = string.Empty;
        public static string UserChannel
        {
            get => AppSettings.GetValueOrDefault(UserChannelKey, UserChannelDefault);
            set => AppSettings.AddOrUpdateValue(UserChannelKey, value);
        }

        private const string UserBranchKey = "userbranch_key";
        private static readonly string UserBranchDefault = string.Empty;
        public static string UserBranch
        {
            get => AppSettings.GetValueOrDefault(UserBranchKey, UserBranchDefault);
            set => AppSettings.AddOrUpdateValue(UserBranchKey, value);
        }

        private const string AgencyCodeKey = "agencycode_key";
        private static readonly string AgencyCodeDefault = string.Empty;
        public static string AgencyCode
        {
            get => AppSettings.GetValueOrDefault(AgencyCodeKey, AgencyCodeDefault);
            set => AppSettings.AddOrUpdateValue(AgencyCodeKey, value);
        }

        private const string IdKey = "id_key";
        private static readonly string IdDefault = string.Empty;
        public static string Id
        {
            get => AppSettings.GetValueOrDefault(IdKey, IdDefault);
            set => AppSettings.AddOrUpdateValue(IdKey, value);
        }
        #endregion

        /// <summary>
        /// Each access goes through CrossSettings.Current again rather than through a cached
        /// instance, and every property above reads and writes by way of this member.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        /// <summary>
        /// Wipes the user's data from both storage mechanisms used in this class, so the password
        /// is removed together with the plain settings.
        /// </summary>
        public static void ClearEverything()
        {
            // Empties the plain settings store, after which every property above that uses it
            // returns its default: an empty string, 0 for UserId, or the captured time for DOB.
            AppSettings.Clear();
            // Removes every SecureStorage entry, which covers the password, so Password then reads
            // back as an empty string.
            SecureStorage.RemoveAll();
        }

        private static bool IsUserSet => AppSettings.Contains(
#pragma warning disable RCS1035 // Remove empty argument list from Attribute.
            nameof(UserId)
#pragma warning restore RCS1035 // Remove empty argument list from Attribute.
            );

        /// <summary>
        /// Drops only the user name entry and leaves every other stored value in place. UserName
        /// afterwards reads back as an empty string.
        /// </summary>
        public static void RemoveUserName() => AppSettings.Remove(UserNameKey);
    }
}
