/*
 * Holds user data in two independent naming sets: USR_ columns and camelCase fields with a
 * computed fullName. Nothing here copies values between the two sets. The file also declares
 * SaveClaimReturnJson.
 */
using System;

namespace MiroVio.Models.ApiModels
{
    public class ReturnUserData
    {
        /// <summary>
        /// The USR_ set mirrors uppercase column names. Its id and all its dates are nullable.
        /// </summary>
        public int? USR_SYS_ID { get; set; }
        public string USR_F_NAME { get; set; }
        public string USR_L_NAME { get; set; }
        public string USR_M_NAME { get; set; }
        public string USR_FULL_NAME { get; set; }
        public string USR_GENDER { get; set; }
        public DateTime? USR_BIRTH_DATE { get; set; }
        public string USR_PROFILE_IMG { get; set; }
        public string USR_EMAIL { get; set; }
        public string USR_PASSWD1 { get; set; }
        public string USR_SALT { get; set; }
        public string USR_PHONE_NUMBER1 { get; set; }
        public string USR_PHONE_NUMBER2 { get; set; }
        public string USR_CRTE_BY { get; set; }
        public DateTime? USR_CRTE_DATE { get; set; }
        public string USR_MOD_BY { get; set; }
        public DateTime? USR_MOD_DATE { get; set; }
        public string USR_STATUS { get; set; }
        public string USR_RECOV_TOKEN { get; set; }
        public string USR_LGIN_STATUS { get; set; }

        /// <summary>
        /// Second, camelCase set of user fields. Setting one of these never updates its USR_
        /// counterpart.
        /// </summary>
        public int? uuid { get; set; }
        public string id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string userName { get; set; }
        public string gender { get; set; }
        public string password { get; set; }
        public string confirmPassword { get; set; }
        public string email { get; set; }
        public string phoneNumber { get; set; }
        public string confirmPhoneNumber { get; set; }

        /// <summary>
        /// Unlike USR_BIRTH_DATE, birthDate is non-nullable, so an absent value becomes
        /// DateTime.MinValue.
        /// </summary>
        public DateTime birthDate { get; set; }
        /// <summary>
        /// Get-only and computed on each read. If both names are null it returns a single space.
        /// With only firstName "Ann" it gives "Ann ".
        /// </summary>
        public string fullName => firstName + " " + lastName;
        /// <summary>
        /// twoFactor is a bool, while twoFactorYN further down holds a string. The two are set
        /// separately.
        /// </summary>
        public bool twoFactor { get; set; }
        public string nextOfKin { get; set; }
        public string idNumber { get; set; }
        public string occupation { get; set; }
        public string maritalStatus { get; set; }
        public string address { get; set; }
        public string idType { get; set; }
        public string channel { get; set; }
        public string branch { get; set; }
        public string agencyCode { get; set; }
        public string profilePicture { get; set; }
        public bool emailConfirmed { get; set; }
        public string twoFactorYN { get; set; }
        public string clientUrl { get; set; }
        public string platform { get; set; }

    }

    /// <summary>
    /// SYS_ID with a STATUS string, the same shape as SaveFeedbackReturnJson.
    /// </summary>
    public class SaveClaimReturnJson
    {
        public int SYS_ID { get; set; }
        public string STATUS { get; set; }
    }
}
