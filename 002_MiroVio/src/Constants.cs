/*
 * Groups fixed strings as read-only static properties: camel-case key names from OauthToken
 * through AccountType, a waiting message, two platform names, one-letter status codes, a
 * notification label and a payment description.
 */
namespace MiroVio
{
    public class Constants
    {
        public static string OauthToken
        {
            get { return "oauthToken"; }
        }

        public static string Email
        {
            get { return "email"; }
        }

        public static string Username
        {
            get { return "username"; }
        }

        public static string Name
        {
            get { return "name"; }
        }

        public static string UserId
        {
            get { return "userId"; }
        }

        public static string Password
        {
            get { return "password"; }
        }

        public static string AccountType
        {
            get { return "accountType"; }
        }

        public static string Loading
        {
            get { return "Please wait..."; }
        }

        public static string Android
        {
            get { return "Android"; }
        }

        public static string iOS
        {
            get { return "iOS"; }
        }

        /// <summary>
        /// New and Active return one-letter codes, so any comparison against them must match case
        /// and length exactly.
        /// </summary>
        public static string New
        {
            get { return "U"; }
        }

        public static string Active
        {
            get { return "A"; }
        }

        public static string Notification
        {
            get { return "Notification"; }
        }

        /// <summary>
        /// Returned verbatim, so editing this literal changes the description for every caller at
        /// once.
        /// </summary>
        public static string PaymentDescription
        {
            get { return "SOLRALIX Insurance Policy Payment"; }
        }
    }
}
