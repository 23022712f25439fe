/*
 * Three enums of numeric codes for error, info and success outcomes.
 */
namespace MiroVio
{
    public enum ErrorCodes
    {
        /// <summary>
        /// Each enum starts at 1, so a default value of 0 matches no named member.
        /// </summary>
        ProductUnderwriting = 1,
        ProductApproval,
        RINotAllowed,
        UserNotFound,
        PremiumGenerationError,
        GeneralError,
        PaymentError,
        ConfirmationError
    }

    public enum InfoCodes
    {
        ClaimsInfo = 1,
        UpdateInfo
    }

    public enum SuccessCodes 
    {
        PaymentSuccess = 1
    }
}
