/*
 * Session state lives in one mutable singleton that pages and view models read and write directly.
 * Its members are grouped by user, customer, pending quotes, payment in progress and fetched
 * lists. Nothing here synchronizes access or persists values; they last until the process ends or
 * Reset replaces the instance.
 */
using System;
using System.Collections.Generic;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Models.ProductModels;

namespace MiroVio
{
    /// <summary>
    /// The in-memory session: the signed-in user (copied from <see cref="Settings"/>),
    /// the quote being bought and the payment in progress. App resets it by assigning a new instance.
    /// </summary>
    public class LocalCache
    {
        /// <summary>
        /// Settable so App.Reset can swap in a fresh object; code still holding the old instance
        /// keeps seeing the old values after a reset.
        /// </summary>
        public static LocalCache Instance { get; set; } = new LocalCache();

        // The signed-in user
        public bool LoginStatus { get; set; }
        /// <summary>
        /// App copies this from Settings only when an access token is saved. For non-admin users
        /// AllClaimsViewModel reads .Value, which throws while this is null.
        /// </summary>
        public int? UserId { get; set; }
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string AccessToken { get; set; }
        public string SessionId { get; set; }
        public string FullName { get; set; }
        public string FName { get; set; }
        public string LName { get; set; }
        public string UserEmail { get; set; }
        public string UserTel { get; set; }
        public DateTime DOB { get; set; }
        public string Gender { get; set; }
        public string Occupation { get; set; }
        public string PAddress { get; set; }
        public string UserImgUrl { get; set; }
        /// <summary>
        /// AllClaimsViewModel compares this with Channel.Admin to choose between loading every
        /// claim and loading only this user's claims.
        /// </summary>
        public string UserChannel { get; set; }
        public string UserBranch { get; set; }
        public string AgencyCode { get; set; }
        public string myData { get; set; }

        // The customer a policy is bought for
        public bool BuyingForCustomer { get; set; }
        /// <summary>
        /// BuyHomeViewModel fills these three from the home quote form before it requests a
        /// premium.
        /// </summary>
        public string CustomerName { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerPhone { get; set; }
        public string ProductAgentCode { get; set; }

        // Quotes waiting to be bought
        public bool ContinueUnderwriting { get; set; }
        public MotorPremium MotorQuote { get; set; }
        public TravelPremium TravelQuote { get; set; }
        public PAPremium PAQuote { get; set; }
        public HomePremium HomeQuote { get; set; }

        // The payment in progress
        public PaymentPageData PaymmentPageData { get; set; }
        public TravelPamentPageData TravelPamentPageData { get; set; }
        public string PolicyType { get; set; }
        public DateTime? PolicyMaturityDate { get; set; }
        public decimal? staticPrem { get; set; }
        public double EXTRA_PREM { get; set; }
        public decimal? DeliveryAmount { get; set; }
        public string DELIVERY_YN { get; set; }
        public string DELIVERY_ADDRESS { get; set; }
        public string DELIVERY_BRANCH { get; set; }
        public string REF_BRANCH { get; set; }

        // Lists already fetched
        public List<INS_POLICY_HEAD> Policies { get; set; }
        public List<INS_QUOTE_HEADER> Quotes { get; set; }
        /// <summary>
        /// AllClaimsViewModel overwrites this on each successful load, after setting display flags
        /// on every claim.
        /// </summary>
        public List<CLAIMS> Claims { get; set; }
        public IEnumerable<INS_BILLING_REGISTER> Payments { get; set; }

        public bool RoadSideRequested { get; set; }
    }
}
