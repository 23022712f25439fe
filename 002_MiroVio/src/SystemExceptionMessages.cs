/*
 * Maps error, success and info codes to fixed user-facing message text through three static lookup
 * tables, one per code enum. Each getter first checks its own table for the code and returns a
 * placeholder string when the code has no entry. Otherwise it returns the stored text, or an empty
 * string if the stored value is null.
 */
using System.Collections.Generic;

namespace MiroVio
{
    public static class SystemExceptionMessages
    {
        /// <summary>
        /// The initializer adds each entry with Add, so a repeated key would throw when the class
        /// is first initialized.
        /// </summary>
        private static readonly Dictionary<ErrorCodes, string> ErrorMessages = new Dictionary<ErrorCodes, string>
        {
            {ErrorCodes.ProductUnderwriting, "The product you are trying to underwrite has not been assigned to you"},
            {ErrorCodes.ProductApproval, "You do not have permission to approve this policy"},
            {ErrorCodes.RINotAllowed, "You do not have ReInsurance permissions and hence cannot approve this policy"},
            {ErrorCodes.UserNotFound, "Login failed, please check your username and password"},
            {ErrorCodes.PremiumGenerationError, "Something went wrong while generating your premium. Please try again"},
            {ErrorCodes.GeneralError, "There seems to be a problem. Please try again"},
            {ErrorCodes.PaymentError, "Unfortunately your transaction failed. Please try again or contact our customer service on 0555550100."},
            {ErrorCodes.ConfirmationError, "Something went wrong during confirmation of your transaction. Try confirming again or contact our customer service on 0555550100."}
        };

        private static readonly Dictionary<SuccessCodes, string> SuccessMessages = new Dictionary<SuccessCodes, string>
        {
            {SuccessCodes.PaymentSuccess, "Congratulations! Payment was processed and completed successfully."}
        };

        /// <summary>
        /// UpdateInfo maps to an empty string, so its getter returns "" rather than the not-setup
        /// placeholder.
        /// </summary>
        private static readonly Dictionary<InfoCodes, string> InfoMessages = new Dictionary<InfoCodes, string>
        {
            {InfoCodes.ClaimsInfo, "Sample claims info message"},
            {InfoCodes.UpdateInfo, ""}
        };

        public static string GetSystemErrorMessage(ErrorCodes code)
        {
            // An enum value with no entry, including an integer cast to the enum, takes this
            // branch instead of throwing KeyNotFoundException from the indexer.
            if (!ErrorMessages.ContainsKey(code))
            {
                return "Error message not setup";
            }

            return ErrorMessages[code] != null ? ErrorMessages[code] : "";
        }

        public static string GetSystemSuccessMessage(SuccessCodes code)
        {
            if (!SuccessMessages.ContainsKey(code))
            {
                // Unmapped success codes get the same placeholder text as unmapped error codes.
                return "Error message not setup";
            }

            return SuccessMessages[code] != null ? SuccessMessages[code] : "";
        }

        public static string GetSystemInfoMessage(InfoCodes code)
        {
            if (!InfoMessages.ContainsKey(code))
            {
                return "Error message not setup";
            }

            return InfoMessages[code] != null ? InfoMessages[code] : "";
        }
    }
}
