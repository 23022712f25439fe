/*
 * Fetches the current user's insurance policies and shows them in the page's list, or shows the
 * empty-state frame when there are none. Admin-channel users get every policy and other users get
 * only those for their user id. Each policy then receives display-only properties (status label,
 * colours, button text and image, platform frame styling, formatted dates and total premium) based
 * on its state code. The list is sorted, saved to LocalCache and bound to ProdList, and the
 * pull-to-refresh spinner is turned off on every exit path, including errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using static MiroVio.Services.PolicyService;
using MiroVio.Models.Entities;
using MiroVio.Services;
using Acr.UserDialogs;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using MiroVio.Models;

namespace MiroVio.Views.TabPages
{
	public partial class AllPoliciesPage : ContentView
	{

        /// <summary>
        /// Declared async void, so callers cannot await it or see its exceptions; the catch block
        /// below handles any failure by itself.
        /// </summary>
        public async void _LoadPolicies()
        {
            // Shows the refresh spinner while the service call runs; the success branch, the empty
            // branch and the catch block each reset it to false.
            pullToRefresh.IsRefreshing = true;
            try
            {
                var svc = new PolicyService();
                var data = new List<INS_POLICY_HEAD>();

                // The user's channel decides the source: Admin calls GetAllPolicies, any other
                // channel calls GetPolicies with the cached user id.
                if (LocalCache.Instance.UserChannel == Channel.Admin)
                {
                    data = (await svc.GetAllPolicies()).ToList();
                }
                else
                {
                    data = (await svc.GetPolicies(LocalCache.Instance.UserId)).ToList();
                }

                var policies = data.ToList();
                if (policies.Any())
                {


                    foreach (var policy in policies)
                    {
                        // Only the state codes E, L, W and P are handled; a policy with any other
                        // code gets none of the status, colour or button properties from this
                        // switch.
                        switch (policy.PH_TXT_STATE)
                        {
                            case "E":
                                policy.PolicyBackgroundColor = Color.White;
                                policy.PolicyStatus = "ACTIVE";
                                policy.PolicyStatusBackgroundColor = Color.FromHex("#006634");
                                policy.PolicyStatusTextColor = Color.White;
                                policy.PolicyTextColor = Color.Black;
                                policy.PolicySmallHeadingTextColor = Color.DarkGray;
                                policy.PolicyButtonBackgroundColor = Color.FromHex("#006634");
                                policy.PolicyButtonText = "View Policy Details";
                                policy.PolicyButtonImage = "search.png";
                                policy.PolicyButtonTextColor = Color.White;
                                // The motor-comprehensive flags depend on the product code only
                                // for active policies; every other handled state sets
                                // IsMotorComprehensive false.
                                switch (policy.PH_PRD_CODE)
                                {
                                    case "MP01":
                                        policy.IsMotorComprehensive = true;
                                        policy.IsNotMotorComprehensive = false;
                                        break;
                                    default:
                                        policy.IsNotMotorComprehensive = true;
                                        policy.IsMotorComprehensive = false;
                                        break;
                                }
                                break;
                            case "L":
                                policy.PolicyBackgroundColor = Color.White;
                                policy.PolicyStatus = "EXPIRED";
                                policy.PolicyStatusBackgroundColor = Color.IndianRed;
                                policy.PolicyStatusTextColor = Color.White;
                                policy.PolicyTextColor = Color.Black;
                                policy.PolicySmallHeadingTextColor = Color.DarkGray;
                                policy.PolicyButtonBackgroundColor = Color.IndianRed;
                                policy.PolicyButtonText = "Renew Policy";
                                policy.PolicyButtonImage = "renew_pol.png";
                                policy.PolicyButtonTextColor = Color.White;
                                policy.IsNotMotorComprehensive = true;
                                policy.IsMotorComprehensive = false;
                                break;
                            case "W":
                                policy.PolicyBackgroundColor = Color.White;
                                policy.PolicyStatus = "UNCONFIRMED";
                                policy.PolicyStatusBackgroundColor = Color.FromHex("#0b1e60");
                                policy.PolicyStatusTextColor = Color.White;
                                policy.PolicyTextColor = Color.Black;
                                policy.PolicySmallHeadingTextColor = Color.FromHex("#0b1e60");
                                policy.PolicyButtonBackgroundColor = Color.FromHex("#0b1e60");
                                policy.PolicyButtonText = "Confirm Payment";
                                policy.PolicyButtonImage = "complete_buy.png";
                                policy.PolicyButtonTextColor = Color.White;
                                policy.IsNotMotorComprehensive = true;
                                policy.IsMotorComprehensive = false;
                                break;
                            case "P":
                                policy.PolicyBackgroundColor = Color.White;
                                policy.PolicyStatus = "PENDING";
                                policy.PolicyStatusBackgroundColor = Color.DarkGray;
                                policy.PolicyStatusTextColor = Color.White;
                                policy.PolicyTextColor = Color.Black;
                                policy.PolicySmallHeadingTextColor = Color.DarkGray;
                                policy.PolicyButtonBackgroundColor = Color.DarkGray;
                                policy.PolicyButtonText = "Complete Purchase";
                                policy.PolicyButtonImage = "complete_buy.png";
                                policy.PolicyButtonTextColor = Color.White;
                                policy.IsNotMotorComprehensive = true;
                                policy.IsMotorComprehensive = false;
                                break;
                        }
                        // Only Android and iOS are handled; on any other platform FrameHasShadow
                        // and BorderColor are left as they are.
                        switch (Device.RuntimePlatform)
                        {
                            case "Android":
                                policy.FrameHasShadow = true;
                                break;
                            case "iOS":
                                policy.FrameHasShadow = false;
                                policy.BorderColor = Color.FromHex("#d3d3d3");
                                break;
                        }
                        // The null-conditional call leaves the formatted string null when the date
                        // is null; otherwise it uses the month/day/year pattern.
                        policy.FormattedStartDate = policy.PH_FROM_DATE?.ToString("MM/dd/yyyy");
                        policy.FormattedEndDate = policy.PH_TO_DATE?.ToString("MM/dd/yyyy");
                        // The total premium is the sum of the base and extra premium, for example
                        // 100 plus 25 gives "125".
                        policy.TotalPrem = (policy.PH_PREM + policy.PH_EXTRA_PREM_BC).ToString();
                    }

                    // OrderBy on a bool puts false before true, so each key moves its state later
                    // in the list. A policy in state E has the first key true and sorts after
                    // every non-E policy, and the same applies to L, W and P in turn. The order is
                    // other codes, then P, W, L and finally E. OrderBy is a stable sort, so
                    // policies with the same state keep their fetched order.
                    Policies = policies.OrderBy(a => a.PH_TXT_STATE == "E")
                        .ThenBy(a => a.PH_TXT_STATE == "L")
                        .ThenBy(a => a.PH_TXT_STATE == "W")
                        .ThenBy(a => a.PH_TXT_STATE == "P").ToList();

                    // The cache receives the unsorted list, which holds the same policy objects as
                    // Policies in their fetched order.
                    LocalCache.Instance.Policies = policies;

                    // A new sorted list is assigned on each load, so the list view rebinds to the
                    // latest data rather than an updated collection.
                    ProdList.ItemsSource = Policies;
                    ProdList.IsVisible = true;
                    NoPoliciesFrame.IsVisible = false;

                    pullToRefresh.IsRefreshing = false;
                }
                else
                {
                    // When no policies come back, Policies and LocalCache.Instance.Policies are
                    // not changed and keep whatever an earlier load stored.
                    ProdList.IsVisible = false;
                    NoPoliciesFrame.IsVisible = true;

                    pullToRefresh.IsRefreshing = false;
                }
            }
            catch (Exception ex)
            {
                pullToRefresh.IsRefreshing = false;
                // Any failure, from the service call or from the property mapping, ends here with
                // a generic error toast built from ErrorCodes.GeneralError.
                Acr.UserDialogs.UserDialogs.Instance.Toast(SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError));
            }
        }
    }
}
