/*
 * Shows the customer's policies in a list and turns a tap on a policy into an action chosen by its
 * state code: an options popup, a payment status check that can confirm the policy and send a
 * receipt, or a buy page pre-filled with the policy. The payment path runs status check,
 * confirmation, receipt lookup and receipt sending in sequence, and most failures stop the chain
 * with a popup. ContinuePayment creates a new checkout invoice, logs it and opens the checkout
 * page. Button handlers open documents in a browser tab from ProdCode and SysId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MiroVio.Enums;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Models.PaymentModels;
using MiroVio.Services;
using MiroVio.ViewModels;
using MiroVio.Views.BuyPages;
using MiroVio.Views.PaymentPages;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.TabPages
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class AllPoliciesPage : ContentView
    {
        IEnumerable<INS_POLICY_HEAD> Policies;
        private INS_POLICY_HEAD _policy;
        public AllPoliciesPage()
        {
            InitializeComponent();
            // The view model receives this page's Navigation and a refresh command wired to
            // _LoadPolicies, so the command bound in XAML and the constructor call below reload
            // through the same method.
            BindingContext = new PoliciesViewModel(Navigation) { RefreshPolicyCommand = new Command(_LoadPolicies) };
            // Loads the list once at construction; later reloads come from the refresh command or
            // from pull-to-refresh.
            _LoadPolicies();

            // On iOS only, the shared utility adjusts the NoPoliciesFrame element; other platforms
            // keep the XAML layout.
            if (Device.RuntimePlatform == "iOS") Utilities.Instance.iOSUIChange(true, null, NoPoliciesFrame);
        }

        /// <summary>
        /// This overload builds the XAML only: it sets no binding context, loads no policies and
        /// does not use userdata.
        /// </summary>
        public AllPoliciesPage(PostSigninReturnJson<ReturnUserData> userdata)
        {
            InitializeComponent();
        }

        public string Product { get; set; }
        public string QProduct { get; set; }
        public string ProdCode { get; set; }
        /// <summary>
        /// ProdCode and SysId drive the document buttons below, so they must be set before those
        /// buttons are tapped; ProdCode is read with StartsWith.
        /// </summary>
        public string SysId { get; set; }

        private async void BtnSS_OnClicked(object sender, EventArgs e)
        {
            // The first letter of ProdCode picks the schedule URL, checked in the order M, H, T,
            // P; the first match opens and returns, and a code starting with any other letter
            // opens nothing. SysId is appended as-is, so a SysId of 123 yields the chosen base URL
            // followed by 123.
            if (ProdCode.StartsWith("M"))
            {
                Utilities.Instance.OpenCustomBrowserTab(new Uri(APIs.MotorScheduleUrl + SysId).ToString());
                return;
            }
            if (ProdCode.StartsWith("H"))
            {
                Utilities.Instance.OpenCustomBrowserTab(new Uri(APIs.HomeScheduleUrl + SysId).ToString());
                return;
            }
            if (ProdCode.StartsWith("T"))
            {
                Utilities.Instance.OpenCustomBrowserTab(new Uri(APIs.TravelScheduleUrl + SysId).ToString());
                return;
            }
            if (ProdCode.StartsWith("P"))
            {
                Utilities.Instance.OpenCustomBrowserTab(new Uri(APIs.PAScheduleUrl + SysId).ToString());
            }
        }
        /// <summary>
        /// Opens the certificate URL built from MotorCertUrl and SysId, whatever ProdCode holds.
        /// </summary>
        private async void BtnSC_OnClicked(object sender, EventArgs e)
        {
            Utilities.Instance.OpenCustomBrowserTab(new Uri(APIs.MotorCertUrl + SysId).ToString());
        }

        /// <summary>
        /// Opens the receipt for the policy identified by SysId, regardless of product.
        /// </summary>
        private void BtnReceipt_OnClicked(object sender, EventArgs e)
        {
            Utilities.Instance.OpenCustomBrowserTab(new Uri(APIs.PrintReceiptUrl + SysId).ToString());
        }

        /// <summary>
        /// Declared async void so it can serve as an event handler; exceptions are caught here
        /// because none can reach a caller.
        /// </summary>
        async void PullToRefresh_OnRefreshing(object sender, EventArgs e)
        {
            try
            {
                await Task.Delay(100);
                // A logged-out user is sent to SigninPage and the list is not reloaded. Any
                // exception, including one from navigation, ends in the generic error popup.
                if (!LocalCache.Instance.LoginStatus) { await Navigation.PushAsync(new SigninPage()); return; }
                _LoadPolicies();
            }
            catch (System.Exception ex)
            {
                await Navigation.PushPopupAsync(new PopupPage(PopupType.Error, "Something went wrong unfortunately. Please try again"));
            }
        }

        /// <summary>
        /// Dispatches on PH_TXT_STATE; items that are not INS_POLICY_HEAD and state codes other
        /// than E, W, P and L do nothing. Any exception in any branch hides the loading dialog and
        /// shows the generic error popup.
        /// </summary>
        private async void ProdList_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var policy = e.ItemData as INS_POLICY_HEAD;
                if (policy != null) switch (policy.PH_TXT_STATE)
                {
                    case "E":
                        // The options popup is pushed through the main-thread dispatcher and not
                        // awaited, so the handler returns before the popup appears.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Navigation.PushPopupAsync(new PolicyOptionsPage (policy));
                        });
                        break;
                    case "W":
                             UserDialogs.Instance.ShowLoading(Constants.Loading);
                            // The token comes from the payment log with the newest PL_CRTE_DATA;
                            // an empty log list yields null, which skips the status check below. A
                            // null log collection throws and falls to the catch.
                            var token = policy.INS_PAYMENT_LOG.OrderByDescending(l => l.PL_CRTE_DATA).FirstOrDefault()
                                ?.PL_TOKEN;
                            var confirmPay = new ConfirmPayJson();
                            var receipt = new ReceiptJson();
                            // Without a token the loading dialog is hidden and nothing else is
                            // shown.
                            if (!string.IsNullOrEmpty(token))
                            {
                                var rc = await PaymentService.Instance.GetRCResponse(token);
                                // The status check is a chain of nested conditions: a failed
                                // request shows a generic error; missing data or a response code
                                // other than "0000" offers to restart payment; a "0000" code with
                                // a status other than "Success" shows the returned Description;
                                // only "Success" continues to confirmation.
                                if (rc.state)
                                {
                                    if (rc.data != null)
                                    {
                                        if (rc.data?.ResponseCode == "0000")
                                        {
                                            if (rc.data?.Status == "Success")
                                            {
                                                UserDialogs.Instance.HideLoading();
                                                // The loading message is replaced rather than
                                                // stacked, so a single HideLoading later clears it.
                                                UserDialogs.Instance.ShowLoading("Confirming your policy, please wait...");
                                                //Confirm payment
                                                confirmPay.email = LocalCache.Instance.CustomerEmail;
                                                confirmPay.firstName = LocalCache.Instance.CustomerName;
                                                // confirmPay carries the cached customer email and
                                                // name plus a fixed payment mode string; the policy
                                                // itself is identified by PH_SYS_ID in the Confirm
                                                // call.
                                                confirmPay.paymentMode = "HUBTEL";

                                                var confirm = await PaymentService.Instance.Confirm(policy.PH_SYS_ID.ToString(), confirmPay);
                                                // The policy number used in the receipt and summary
                                                // comes from the confirm response, not from the
                                                // tapped policy.
                                                if (confirm.state)
                                                {
                                                    //Get receipt
                                                    var receiptResp = await PaymentService.Instance.GetReceipt(policy.PH_SYS_ID.ToString());
                                                    if (receiptResp.state)
                                                    {
                                                        // The receipt text puts receipt number, policy
                                                        // number, holder, product, premium and maturity date
                                                        // on separate lines. Premium uses the F format, so
                                                        // 250.5 prints as 250.50 where the culture uses two
                                                        // decimals, and the maturity date uses the short
                                                        // date pattern.
                                                        receipt.message = $"SOLRALIX INSURANCE PREMIUM PAYMENT RECEIPT " +
                                                                          $"\nRECEIPT NO: {receiptResp.receipt} " +
                                                                          $"\nPOLICY NUMBER: {confirm.PH_POL_NO}" +
                                                                          $"\nPOLICY HOLDER: {policy.PH_CUST_NAME}" +
                                                                          $"\nPOLICY TYPE: {policy.PH_PRD_NAME} " +
                                                                          $"\n{String.Format("PREMIUM: {0:F}\n", policy.PH_PREM)}" +
                                                                          $"POLICY MATURITY DATE: {policy.PH_TO_DATE:d}";

                                                        // The receipt goes to the phone number stored on the
                                                        // tapped policy.
                                                        receipt.phone = policy.PH_CUST_PHONE;
                                                        var result2 = await PaymentService.Instance.SendReceipt(receipt);
                                                        // Whether sending succeeds or fails, the same
                                                        // summary popup is shown. It reads PH_TO_DATE.Value
                                                        // and PH_PREM.Value, so a policy with either unset
                                                        // throws here and ends in the catch.
                                                        if (result2.state)
                                                        {
                                                            UserDialogs.Instance.HideLoading();
                                                            await Navigation.PushPopupAsync(
                                                                new PaymentSummaryPage(confirm.PH_POL_NO,
                                                                    policy.PH_CUST_NAME, policy.PH_TO_DATE.Value.ToString("d"),
                                                                    policy.PH_PREM.Value.ToString("F"), policy.PH_PRD_NAME));
                                                        }
                                                        else
                                                        {
                                                            UserDialogs.Instance.HideLoading();
                                                            await Navigation.PushPopupAsync(
                                                                new PaymentSummaryPage(confirm.PH_POL_NO,
                                                                policy.PH_CUST_NAME, policy.PH_TO_DATE.Value.ToString("d"),
                                                                policy.PH_PREM.Value.ToString("F"), policy.PH_PRD_NAME));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // After a successful confirmation, a failed receipt
                                                        // lookup still shows the summary; only the receipt
                                                        // message is skipped.
                                                        UserDialogs.Instance.HideLoading();
                                                        await Navigation.PushPopupAsync(
                                                            new PaymentSummaryPage(confirm.PH_POL_NO,
                                                            policy.PH_CUST_NAME, policy.PH_TO_DATE.Value.ToString("d"),
                                                            policy.PH_PREM.Value.ToString("F"), policy.PH_PRD_NAME));
                                                    }
                                                }
                                                else
                                                {
                                                    // A failed confirmation shows the service's own
                                                    // message instead of the summary.
                                                    UserDialogs.Instance.HideLoading();
                                                    await Navigation.PushPopupAsync(new PopupPage(PopupType.Error,
                                                     confirm.message));
                                                }

                                            }
                                            else
                                            {
                                                UserDialogs.Instance.HideLoading();
                                                await Navigation.PushPopupAsync(new PopupPage(PopupType.Error,
                                                    rc.data?.Description));
                                            }
                                        }
                                        else
                                        {
                                            // The response code differs from "0000", so the user
                                            // is asked whether to pay again; YES starts a new
                                            // checkout through ContinuePayment.
                                            UserDialogs.Instance.HideLoading();
                                            var result = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                                            {
                                                Message = "Payment for this policy was not completed. Do you want to continue?",
                                                OkText = "YES",
                                                CancelText = "NO",
                                                Title = "Policy Payment Completion"
                                            });
                                            if (result)
                                            {
                                                // ContinuePayment is async void and not awaited, so
                                                // this handler finishes while the checkout is still
                                                // being built; ContinuePayment catches its own
                                                // exceptions.
                                                ContinuePayment(policy);
                                            }
                                            else
                                            {
                                                // Declining shows an information popup with a
                                                // support contact rather than an error.
                                                await Navigation.PushPopupAsync(new PopupPage(PopupType.Other,
                                                    "You chose not to continue payment. For futher assistance contact our customer service on 0200000000",
                                                    "OK", "INFO", "about.png"));

                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Same prompt as above, reached when the status request
                                        // succeeded but returned no data.
                                        UserDialogs.Instance.HideLoading();
                                        var result = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                                        {
                                            Message = "Payment for this policy was not completed. Do you want to continue?",
                                            OkText = "YES",
                                            CancelText = "NO",
                                            Title = "Policy Payment Completion"
                                        });
                                        if (result)
                                        {
                                            ContinuePayment(policy);
                                        }
                                        else
                                        {
                                            await Navigation.PushPopupAsync(new PopupPage(PopupType.Other,
                                                "You chose not to continue payment. For futher assistance contact our customer service on 0200000000",
                                                "OK", "INFO", "about.png"));

                                        }
                                    }

                                }
                                else
                                {
                                    // The status request itself reported failure.
                                    UserDialogs.Instance.HideLoading();
                                    await Navigation.PushPopupAsync(new PopupPage(PopupType.Error,
                                        "Something went wrong unfortunately. Please try again"));
                                }

                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                            }

                        break;
                    // The matching buy page opens with the policy; PH_PRD_CODE is tested by first
                    // letter in the order M, T, P, H, and a code with any other first letter
                    // leaves the user on this page.
                    case "P":
                        if (policy.PH_PRD_CODE.StartsWith("M"))
                        {
                            await Navigation.PushAsync(new BuyMotorPage(policy));
                            return;
                        }
                        if (policy.PH_PRD_CODE.StartsWith("T"))
                        {
                            await Navigation.PushAsync(new BuyTravelPage(policy));
                            return;
                        }
                        if (policy.PH_PRD_CODE.StartsWith("P"))
                        {
                            await Navigation.PushAsync(new BuyPersonalAccidentPage(policy));
                            return;
                        }
                        if (policy.PH_PRD_CODE.StartsWith("H"))
                        {
                            await Navigation.PushAsync(new BuyHomeOwnersPage(policy));
                            return;
                        }
                        break;
                    case "L":
                        // Before the buy page opens, the tapped policy's cover period is reset to
                        // start now and end one day short of a year later; for a tap on day D the
                        // end is D plus one year minus one day, keeping the current time of day.
                        // These fields are set on the tapped object itself, and the prefix order
                        // here is M, T, H, P.
                        policy.PH_FROM_DATE = DateTime.Now;
                        policy.PH_TO_DATE =
                            DateTime.Now.AddYears(1).Subtract(TimeSpan.FromDays(1));
                        if (policy.PH_PRD_CODE.StartsWith("M"))
                        {
                            await Navigation.PushAsync(new BuyMotorPage(policy));
                            return;
                        }
                        if (policy.PH_PRD_CODE.StartsWith("T"))
                        {
                            await Navigation.PushAsync(new BuyTravelPage(policy));
                            return;
                        }
                        if (policy.PH_PRD_CODE.StartsWith("H"))
                        {
                            await Navigation.PushAsync(new BuyHomeOwnersPage(policy));
                            return;
                        }
                        if (policy.PH_PRD_CODE.StartsWith("P"))
                        {
                            await Navigation.PushAsync(new BuyPersonalAccidentPage(policy));
                            break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Hides any loading dialog left open by the payment branch before showing the
                // error.
                UserDialogs.Instance.HideLoading();
                await Navigation.PushPopupAsync(new PopupPage(PopupType.Error, "Something went wrong unfortunately. Please try again"));
            }
        }

        private async void RoadSideBtn_Clicked(object sender, EventArgs e)
        {
            // Opens the vehicle assistance page; nothing from the list is passed to it.
            await Navigation.PushAsync(new VehicleAssistancePage());
        }


        /// <summary>
        /// Starts a new online checkout for a policy: builds an invoice, sends it, stores a payment
        /// log holding the returned checkout id, and only then navigates to the checkout page. Each
        /// failure, including a thrown exception, hides the loading dialog and shows the payment
        /// error message.
        /// </summary>
        public async void ContinuePayment(INS_POLICY_HEAD policy)
        {
            // The charge is premium times currency rate plus delivery fee, with missing values
            // counted as 0, 1 and 0. For premium 100, rate 2 and fee 10 the amount is 210; with no
            // premium it is just the fee.
            decimal amount = (policy.PH_PREM ?? 0) * (policy.PH_CUR_RATE ?? 1) + (policy.PH_DELIV_FEE ?? 0);
            try
            {
                UserDialogs.Instance.ShowLoading(Constants.Loading);

                PaymentService payServ = new PaymentService();

                // ClientReference joins PH_SYS_ID with the current hour and minute without
                // padding, so policy 42 at 9:05 gives "4295"; two calls for one policy within the
                // same minute give the same reference.
                var invoice = new CheckoutRequest()
                {
                    Description = Constants.PaymentDescription,
                    ClientReference =
                        $"{policy.PH_SYS_ID}{DateTime.Now.Hour}{DateTime.Now.Minute}",
                    CallbackUrl = "https://www.insurer.example/eportalbackend/api/hubtel/responsev2",
                    CancellationUrl = "https://www.insurer.example/eportal/payment/cancelled",
                    MerchantAccountNumber = "YOUR_MERCHANT_ACCOUNT_NUMBER",
                    MerchantBusinessLogoUrl =
                        "https://www.insurer.example/eportalbackend/content/images/logo.png",
                    ReturnUrl =
                        "https://www.insurer.example/eportal/payment/mobileconfirmation", 
                    TotalAmount = amount,
                    Items = new List<Item>()
                    {
                        new Item()
                        {
                            // The invoice has a single item whose unit price equals the total, so
                            // TotalAmount and the item sum agree.
                            Quantity = 1, Name = Constants.PaymentDescription,
                            UnitPrice = amount
                        }
                    }
                };


                var response = await payServ.SendEPaymentInvoicev2(invoice);
                if (response.state)
                {

                    // The log ties the checkout id to the policy as its TOKEN, together with the
                    // computed amount and the policy's delivery and referral details.
                    var log = new PaymentLogJson()
                    {

                        CLIENT_ID = policy.PH_CLIENT_ID,
                        AMOUNT = amount,
                        ADDRESS = policy.PH_DELIV_ADRS,
                        BRANCH = policy.PH_DELIV_BRNCH,
                        DELIV_YN = policy.PH_DELIV_YN,
                        PAYMENT_MODE = "HUBTEL",
                        REFERRAL = policy.PH_REFERAL,
                        POL_ID = policy.PH_SYS_ID,
                        TOKEN = response.data.Data.CheckoutId.ToString(),
                    };
                    // Navigation waits for the log to be stored; if logging fails the user does
                    // not reach the checkout page even though the invoice was already created.
                    if ((await payServ.LogPayment(log)).State)
                    {
                        UserDialogs.Instance.HideLoading();

                        // The checkout page gets the checkout URL and id plus PH_PREM and
                        // PH_SYS_ID; it receives the stored premium rather than the computed
                        // amount.
                        await Navigation.PushAsync(
                            new OnlinePaymentPage(
                                response.data.Data.CheckoutUrl.ToString(),
                                response.data.Data.CheckoutId.ToString(),
                                policy.PH_PREM
                                , policy.PH_SYS_ID));
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();

                        await Navigation.PushPopupAsync(
                            new PopupPage(Enums.PopupType.Error,
                                SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes
                                    .PaymentError)));
                    }
                }
                else
                {
                    // The invoice request reported failure, so no log is written and no checkout
                    // page opens.
                    UserDialogs.Instance.HideLoading();

                    await Navigation.PushPopupAsync(
                        new PopupPage(Enums.PopupType.Error,
                            SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes
                                .PaymentError)));
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();

                await Navigation.PushPopupAsync(
                    new PopupPage(Enums.PopupType.Error,
                        SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes
                            .PaymentError)));
            }
        }


    }
}
