/*
 * Gathers the backend endpoint addresses the app uses as static string properties on APIs, so each
 * request path is spelled out in one place. Most addresses hang off one of two roots: Host for the
 * portal backend and Host_Auth for the auth server. Both roots are rebuilt from the MIROVIO_SERVER
 * environment variable on every read, with a built-in default when the variable is unset. A few
 * addresses point at external payment services and ignore that variable. The class holds no state,
 * and its properties can be read in any order.
 */
using MiroVio;
namespace MiroVio
{
    public class APIs
    {
        /// <summary>
        /// The value is read afresh on every access because this is an expression-bodied property,
        /// so changing MIROVIO_SERVER at runtime redirects later reads. The variable's value is
        /// concatenated as it stands, so it must end with a slash: a value of "srv/" gives
        /// "srv/eportalbackend/", while "srv" gives "srveportalbackend/".
        /// </summary>
        public static string Host => (System.Environment.GetEnvironmentVariable("MIROVIO_SERVER") ?? "https://www.insurer.example/") + "eportalbackend/";
        /// <summary>
        /// Follows the same root rule as Host but uses the auth server suffix. It is private by
        /// default, so it is reachable only through the sign-up, token, account and password
        /// properties that prefix it.
        /// </summary>
        static string Host_Auth => (System.Environment.GetEnvironmentVariable("MIROVIO_SERVER") ?? "https://www.insurer.example/") + "authserver/";
        /// <summary>
        /// Fixed root of an external payment provider. It is unaffected by MIROVIO_SERVER, so
        /// InvoiceUrl always targets it.
        /// </summary>
        const string SlydePay = "https://app.slydepay.com/";
        
        public static string InvoiceUrl { get { return SlydePay + "api/merchant/invoice/create"; } }
        public static string SaveMotorQuoteUrl { get { return Host + "api/motorquote"; } }

        public static string MotorbuyUrl { get { return Host + "api/motorpolicy/process"; } }
        public static string TravelbuyUrl { get { return Host + "api/travelpolicy/process"; } }
        public static string HomebuyUrl { get { return Host + "api/homeownerpolicy/process"; } }

        public static string QuoteConvUrl { get { return Host + "api/quote/completion"; } }

        public static string SaveFeedbackUrl { get { return Host + "api/feedback/save"; } }
        public static string SaveClaimsUrl { get { return Host + "api/claims/save"; } }

        public static string MotorUrl { get { return Host + "api/motorpremium/calc"; } }
        public static string PaUrl { get { return Host + "api/personalaccidentpremium/calc"; } }
        public static string PaPolicyUrl { get { return Host + "api/personalaccidentpolicy/process"; } }

        public static string HomeUrl { get { return Host + "api/homeownertarrif/calc"; } }
        /// <summary>
        /// From here the account, sign-in and token endpoints are built on Host_Auth rather than
        /// Host, so they reach the auth server.
        /// </summary>
        public static string SignupUrl { get { return Host_Auth + "api/account/register"; } }
        public static string SigninUrl { get { return Host_Auth + "api/userlogin"; } }
        public static string TokenUrl { get { return Host_Auth + "token"; } }

        public static string UserInfoUrl { get { return Host_Auth + "api/account/userInfo"; } }
        public static string TwoFactorUrl { get { return Host_Auth + "api/account/otp"; } }

        public static string VerifyUrl { get { return Host_Auth + "api/account/verify"; } }
        public static string UpdateUserUrl { get { return Host_Auth + "api/account/update"; } }

        /// <summary>
        /// Built on Host, not Host_Auth, so it reaches the portal backend even though its path is
        /// under account.
        /// </summary>
        public static string EmailValidatorUrl { get { return Host + "api/account/email/exists"; } }

        public static string GetPolicyUrl { get { return Host + "api/policy/headchild"; } }
        public static string GetQuoteUrl { get { return Host + "api/quote/headchild"; } }

        public static string HBTReceivePaymentUrl { get { return Host + "api/hubtel/receivepayment"; } }
        /// <summary>
        /// Fixed address that ignores MIROVIO_SERVER, so it stays the same whichever server the
        /// other properties point at.
        /// </summary>
        public static string GetMMStatusUrl { get { return "http://paymentstatus.example/"; } }
        public static string HTBGetStatus { get { return Host + "api/hubtel/status"; } }

        public static string Receipt { get { return Host + "api/hubtel/receipt"; } }

        public static string CardPaymentUrl { get { return Host + "api/hubtel/epayment"; } }
        public static string CardPaymentV2Url { get { return Host + "api/hubtel/Epaymentv2"; } }
        public static string CardPaymentStatus { get { return Host + "api/hubtel/EpaymentStatus"; } }

        public static string GetDelivderyCharge { get { return Host + "api/delivery"; } }        

        /// <summary>
        /// Ends with a slash so a caller can append a further path segment directly; the same holds
        /// for the other properties here that end in "/".
        /// </summary>
        public static string CreateUserChnl { get { return Host + "api/userchannel/set/"; } }
        public static string GetUserChnl { get { return Host + "api/userchannel/"; } }

        public static string SaveSubClass { get { return Host + "api/subclass/save"; } }

        public static string ProductLovUrl { get { return Host + "api/products/lov"; } }
        public static string VehicleMakeLovUrl { get { return Host + "api/makemodel/lov"; } }
        public static string VehicleRisksLovUrl { get { return Host + "api/motorrisk/lov"; } }
        public static string VehicleProductsLovUrl { get { return Host + "api/products/motor/lov"; } }

        public static string TravelUrl { get { return Host + "api/travelpremium/calc"; } }

        public static string GetTravelType { get { return Host + "api/travelcategory/lov"; } }
        public static string GetDestinationType { get { return Host + "api/destinationcategory/lov"; } }
        public static string GetDestinationTravelType { get { return Host + "api/destinationcategory/travel"; } }
        
        public static string GetCurrencyUrl { get { return Host + "api/currency/lov"; } }

        public static string GetPoliciesUrl { get { return Host + "api/Policy/"; } }
        public static string GetPaymentUrl { get { return Host + "api/payment/option"; } }

        public static string ConfirmPolicyUrl { get { return Host + "api/policy/confirm"; } }

        public static string CustomerPoliciesUrl { get { return Host + "api/policy/customer"; } }
        public static string PaymentHistoryUrl { get { return Host + "api/policy/payment/history"; } }

        public static string CheckPaymentUrl { get { return Host + "api/payment/check"; } }
        public static string PaymentLogUrl { get { return Host + "api/payment/log"; } }

        public static string CustomerClaimsUrl { get { return Host + "api/claims/customer"; } }

        /// <summary>
        /// Contains a {0} placeholder, so callers must fill it with string.Format before using the
        /// address.
        /// </summary>
        public static string RiskLovUrl { get { return Host + "api/risk/lov/{0}"; } }
        public static string CustomerQuotesUrl { get { return Host + "api/quote/customer"; } }
        /// <summary>
        /// Fixes the CONFIRMED status segment in the path, unlike ConfirmPolicyUrl. It ends with a
        /// slash so a trailing segment can be appended.
        /// </summary>
        public static string ConfirmUrl { get { return Host + "api/policy/confirm/CONFIRMED/"; } }

        public static string SendLocation { get { return Host + "api/location/send_location"; } }
        public static string MobileVersionUrl { get { return Host + "api/mobileversion/check/"; } }
        public static string ResetPassewordUrl { get { return Host_Auth + "api/account/resetpassword"; } }
        public static string ChangePassewordUrl { get { return Host_Auth + "api/account/changePassword"; } }
        public static string UserBranchUrl { get { return Host + "api/userbranch/"; } }

        public static string ReceiptUrl { get { return Host + "api/policy/receipt/"; } }

        public static string RenewPolicyUrl { get { return Host + "api/policy/existingpolicy/"; } }
        public static string BranchesLovUrl { get { return Host + "api/office/lov"; } }
        public static string BranchesUrl { get { return Host + "api/office/"; } }

        public static string AgtCommUrl { get { return Host + "api/agent/commission/"; } }
        public static string AgtProdUrl { get { return Host + "api/agent/production/"; } }

        /// <summary>
        /// A complete fixed address of an external mobile-money endpoint; it uses neither Host nor
        /// MIROVIO_SERVER.
        /// </summary>
        public static string ReceiveMoneyUrl {get {return "https://api.hubtel.com/v1/merchantaccount/merchants/YOUR_MERCHANT_ID/receive/mobilemoney"; } } 

        /// <summary>
        /// The schedule, certificate and receipt documents sit under PolicySchedule/ directly on
        /// Host rather than under api/. Each of these addresses ends with a slash so a segment can
        /// be appended.
        /// </summary>
        public static string MotorScheduleUrl { get { return Host + "PolicySchedule/MotorSchedule/"; } }
        public static string HomeScheduleUrl { get { return Host + "PolicySchedule/HomeOwnersSchedule/"; } }
        public static string TravelScheduleUrl { get { return Host + "PolicySchedule/TravelSchedule/"; } }
        public static string PAScheduleUrl { get {return Host + "PolicySchedule/PersonalAccidentSchedule/"; } }
        public static string MotorCertUrl { get { return Host + "PolicySchedule/MotorCertificate/"; } }
        public static string PrintReceiptUrl { get { return Host + "PolicySchedule/Receipt/"; } }
        /// <summary>
        /// RequestCatcherUrl and PaymentStatusV2Url build the same address, so either name reaches
        /// one endpoint.
        /// </summary>
        public static string RequestCatcherUrl { get { return Host + "api/hubtel/response"; } }
        public static string PaymentStatusV2Url { get { return Host + "api/hubtel/response"; } }

        /// <summary>
        /// Bakes a fixed cover code into the path, whereas RiskLovUrl receives its value through a
        /// format placeholder.
        /// </summary>
        public static string HomeCoverLov { get { return Host + "api/riskcovers/lov/FP01"; } }
        public static string ClaimsFileUploadUrl { get { return Host + "api/upload/claims"; } }

        public static string RequestQuoteUrl { get { return Host + "api/requestquote/save"; } }


        /// <summary>
        /// GetUsers and GetUserInfo are built on Host_Auth, while GetNotification, GetDevice and
        /// the other properties below are built on Host. Swapping the root sends a request to the
        /// other server.
        /// </summary>
        public static string GetUsers { get { return Host_Auth + "api/account"; } }
        public static string GetNotification { get { return Host + "api/notification"; } }
        public static string GetDevice { get { return Host + "api/device"; } }

        public static string RegisterDevice { get { return Host + "api/device/save"; } }

        public static string ServiceRiskLovUrl { get { return Host + "api/servicerisk/lov"; } }


        public static string GetAllPoliciesUrl { get { return Host + "api/policy"; } }
        public static string GetAllClaimsUrl { get { return Host + "api/claims"; } }
        public static string GetUserInfo { get { return Host_Auth + "api/account/userinfoback"; } }

        public static string ResendConfirmation { get { return Host_Auth + "api/account/resendConfirmation"; } }
    }
}
