/*
 * Runs the premium payment for one policy. When built, it loads branch, agent and delivery-fee
 * lookups. Pay checks that the signed-in user's email is confirmed and then opens the online
 * payment info popup. PayWithCard works out the charge amount, creates a checkout invoice, logs
 * the payment and opens the checkout page, keeping the returned checkout id in
 * _ePaymentTransToken. CardPayConfirm must then run on the same instance: it looks up that id,
 * confirms the policy, fetches and sends a text receipt, and shows a summary popup. Input and
 * results pass through _payData and LocalCache.Instance, and each flow catches its own exceptions
 * and reports failures through popups.
 */
using Acr.UserDialogs;
using FluentValidation;
using FluentValidation.Results;
using Flurl;
using Flurl.Http;
using MiroVio.Enums;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Lovs;
using MiroVio.Models.PaymentModels;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using MiroVio.Views.iOSPages;
using MiroVio.Views.Menus;
using MiroVio.Views.PaymentPages;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    /// <summary>
    /// Bindable values are properties that raise PropertyChanged by name. The flow methods,
    /// however, write straight to backing fields such as _paymentLogJson, _checkoutRequest,
    /// _confirmPayJson, _receipt and _ePaymentTransToken, so bound views are not told about those
    /// changes.
    /// </summary>
    internal class PaymentViewModel : BaseViewModel
    {
        #region Data Members
        /// <summary>
        /// These are fixed picker choices. Their order matters wherever an index is read back.
        /// </summary>
        public List<string> PaymentOptions { get; } =
            new List<string>
            {
                "Mobile money / VISA",
                "Cash"
            };

        /// <summary>
        /// SelectedDelivery returns index 1 of this list, so reordering it changes which option
        /// that property reports.
        /// </summary>
        public List<string> DeliveryOptions { get; } =
            new List<string>
            {
                "Delivery",
                "Self pickup"
            };

        public List<string> ExtraPremOptions { get; } =
            new List<string>
            {
                "Yes",
                "No"
            };

        /// <summary>
        /// This is the request body for PaymentService.LogPayment. PayWithCard fills it field by
        /// field. The SelectedDelIndex setter also writes DELIV_YN, but PayWithCard later
        /// overwrites that from LocalCache.
        /// </summary>
        PaymentLogJson _paymentLogJson = new PaymentLogJson();
        PaymentLogReturn _paymentReturn = new PaymentLogReturn();
        /// <summary>
        /// Unlike most fields here, this one starts null and stays null until PayToken is assigned.
        /// </summary>
        PayReturnJson<InvoiceReturnJson> _payToken;
        /// <summary>
        /// Holds the ID and PREMIUM of the policy being paid. Pay, PayWithCard, CardPayConfirm and
        /// every receipt builder read it, so it must be assigned through PayData before any of them
        /// run.
        /// </summary>
        PayData _payData = new PayData();
        /// <summary>
        /// Holds the result of PaymentService.Confirm. Its PH_POL_NO is printed on the summary
        /// popup and on every receipt text.
        /// </summary>
        PolicyConfirmReturnJson _confrimPay = new PolicyConfirmReturnJson();
        ConfirmPayJson _confirmPayJson = new ConfirmPayJson();
        ReceiptJson _receipt = new ReceiptJson();
        /// <summary>
        /// Inside CardPayConfirm this first holds the GetReceipt result and is then replaced by the
        /// SendReceipt result.
        /// </summary>
        ReceiptResponse _receiptResponse = new ReceiptResponse();
        Random random = new Random();
        InvoiceStatusResponse<InvoiceStatusResponseData> _invoiceStatus = new InvoiceStatusResponse<InvoiceStatusResponseData>();
        /// <summary>
        /// Its data list starts empty, so bindings can enumerate it before any delivery data is
        /// assigned.
        /// </summary>
        DeliveryResponseJson<Delivery> _deliveryAmt = new DeliveryResponseJson<Delivery> { data = new List<Delivery>() };
        InvoiceResponse<InvoiceResponseDatav2> _invoiceV2 = new InvoiceResponse<InvoiceResponseDatav2>();
        Command _mobilePayCommand;
        Command _mobileConfirmCommand;
        Command _cashPayCommand;
        Command _cardPayCommand;
        Command _cardConfirmCommand;
        DateTime _maturityDate;
        DateTime _startDate;
        PaymentLogReturn paymentJson = new PaymentLogReturn();
        IList<makelov> _branches = new List<makelov>();
        PayReturnJson<InvoiceReturnJson> invoiceResponse = new PayReturnJson<InvoiceReturnJson>();
        List<makelov> _agents = new List<makelov>();

        string _transactionId { get; set; }
        /// <summary>
        /// Holds the checkout id of the last invoice. PayWithCard writes it only after the payment
        /// log succeeds, and CardPayConfirm reads it to query the payment status. Both access the
        /// field directly, so no change notification is raised.
        /// </summary>
        string _ePaymentTransToken { get; set; }
        string _cashPhoneNumber;
        bool _hidden;
        string _policyType;
        bool _isBusy;
        bool _isProcessing;
        bool _isConfirming;
        bool _cardConfirm;
        string _totalAmount;

        /// <summary>
        /// One request object is reused across calls. Each PayWithCard run overwrites every field
        /// it sends.
        /// </summary>
        CheckoutRequest _checkoutRequest = new CheckoutRequest();
        #endregion

        #region View Model Constructor
        /// <summary>
        /// Passing initialize as false skips the network lookups, leaving Branches and Agents as
        /// empty lists.
        /// </summary>
        public PaymentViewModel(Xamarin.Forms.INavigation navigation, bool initialize = true)
        {
            if (initialize)
            {
                // The lookup task is started but not awaited. The constructor returns once the
                // task reaches its first awaited step, and any later failure is handled inside
                // InitializeDataAsync's own catch.
                InitializeDataAsync();
            }

            _navigation = navigation;
            PayCommand = new Command(Pay);
            IsConfirming = false;
            // Sets the Validator member inherited from BaseViewModel to a PaymentValidator.
            Validator = new PaymentValidator();
        }
        #endregion

        #region Data Properties
        public bool Hidden
        {
            get => _hidden;
            set
            {
                _hidden = value;
                OnPropertyChanged("Hidden");
            }
        }
        public string TransactionId
        {
            get => _transactionId; set
            {
                _transactionId = value; OnPropertyChanged("TransactionId");
            }
        }

        public string EPaymentTransToken
        {
            get => _ePaymentTransToken;
            set
            {
                _ePaymentTransToken = value; OnPropertyChanged("EPaymentTransToken");
            }
        }

        public string CashPhoneNumber
        {
            get => _cashPhoneNumber;
            set
            {
                _cashPhoneNumber = value; OnPropertyChanged("CashPhoneNumber");
            }
        }

        public string PolicyType
        {
            get => _policyType;
            set
            {
                _policyType = value; OnPropertyChanged("PolicyType");
            }
        }

        public DeliveryResponseJson<Delivery> DeliveryAmt
        {
            get => _deliveryAmt;
            set
            {
                _deliveryAmt = value;
                OnPropertyChanged("DeliveryAmt");
            }
        }

        public InvoiceResponse<InvoiceResponseDatav2> InvoiceResponseV2
        {
            get => _invoiceV2;
            set
            {
                _invoiceV2 = value;
                OnPropertyChanged("InvoiceResponseV2");
            }
        }

        public InvoiceStatusResponse<InvoiceStatusResponseData> InvoiceStatus
        {
            get => _invoiceStatus;
            set
            {
                _invoiceStatus = value;
                OnPropertyChanged("InvoiceStatus");
            }
        }

        public DateTime MaturityDate
        {
            get => _maturityDate;
            set
            {
                _maturityDate = value; OnPropertyChanged("MaturityDate");
            }
        }

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value; OnPropertyChanged("StartDate");
            }
        }

        public PolicyConfirmReturnJson ConfirmPay
        {
            get => _confrimPay;
            set
            {
                _confrimPay = value; OnPropertyChanged("ConfirmPay");
            }
        }

        public ConfirmPayJson ConfirmPayJson
        {
            get => _confirmPayJson;
            set
            {
                _confirmPayJson = value; OnPropertyChanged("ConfirmPayJson");

            }
        }

        public ReceiptJson Receipt
        {
            get => _receipt;
            set
            {
                _receipt = value; OnPropertyChanged("Receipt");
            }
        }

        public ReceiptResponse ReceiptResponse
        {
            get => _receiptResponse;
            set
            {
                _receiptResponse = value; OnPropertyChanged("ReceiptResponse");
            }
        }

        public Command CardPayCommand
        {
            get => _cardPayCommand ?? (_cardPayCommand = new Command(async () => await PayWithCard()));
        }

        public Command CardConfirmCommand
        {
            get => _cardConfirmCommand ?? (_cardConfirmCommand = new Command(async () => await CardPayConfirm()));
        }

        public PayReturnJson<InvoiceReturnJson> PayToken
        {
            get => _payToken;
            set
            {
                _payToken = value; OnPropertyChanged("PayToken");
            }
        }

        public PayData PayData
        {
            get => _payData;
            set
            {
                _payData = value;
                OnPropertyChanged("PayData");
            }
        }

        public PaymentLogReturn PaymentReturn
        {
            get => _paymentReturn;
            set
            {
                _paymentReturn = value; OnPropertyChanged("PaymentReturn");
            }
        }

        public PaymentLogJson PaymentLogJson
        {
            get => _paymentLogJson;
            set
            {
                _paymentLogJson = value; OnPropertyChanged("PaymentLogJson");
            }
        }

        /// <summary>
        /// Also raises NotIsBusy, because that computed property has no setter of its own to
        /// announce its change.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
                OnPropertyChanged("NotIsBusy");
            }
        }

        /// <summary>
        /// Mirrors IsBusy: the change for NotIsProcessing is raised here, since that property is
        /// derived.
        /// </summary>
        public bool IsProcessing
        {
            get => _isProcessing;
            set
            {
                _isProcessing = value;
                OnPropertyChanged("IsProcessing");
                OnPropertyChanged("NotIsProcessing");
            }
        }

        public bool IsConfirming
        {
            get => _isConfirming;
            set
            {
                _isConfirming = value;
                OnPropertyChanged("IsConfirming");
                OnPropertyChanged("NotIsBusy");
            }
        }

        public bool NotIsBusy => !IsBusy;
        public bool NotIsProcessing => !IsProcessing;
        public PaymentLogReturn PaymentJson
        {
            get => paymentJson;
            set
            {
                paymentJson = value;
                OnPropertyChanged("PaymentJson");
            }
        }

        public PayReturnJson<InvoiceReturnJson> InvoiceResponse
        {
            get => invoiceResponse;
            set
            {
                invoiceResponse = value;
                OnPropertyChanged("InvoiceResponse");
            }
        }
        /// <summary>
        /// Replaces the invoice without raising PropertyChanged, unlike the InvoiceResponse setter,
        /// so bound views keep showing the old value.
        /// </summary>
        public void SetInvoiceResponse(PayReturnJson<InvoiceReturnJson> value) => invoiceResponse = value;

        public bool CardConfirm
        {
            get => _cardConfirm;
            set
            {
                _cardConfirm = value; OnPropertyChanged("CardConfirm");
            }
        }

        /// <summary>
        /// Bound in the constructor to Pay. The setter is public, so a caller can swap in another
        /// command.
        /// </summary>
        public ICommand PayCommand { get; set; }

        public IList<makelov> Branches
        {
            get => _branches;
            set
            {
                _branches = value;
                OnPropertyChanged("Branches");
            }
        }
        public List<makelov> Agents
        {
            get => _agents;
            set
            {
                _agents = value;
                OnPropertyChanged("Agents");
            }
        }

        public CheckoutRequest CheckoutRequest
        {
            get => _checkoutRequest;
            set
            {
                _checkoutRequest = value;
                OnPropertyChanged("CheckoutRequest");
            }
        }


        /// <summary>
        /// Always returns DeliveryOptions[1], which is "Self pickup", whatever has been chosen.
        /// </summary>
        public string SelectedDelivery => DeliveryOptions[1];
        /// <summary>
        /// The getter always returns 1. Any assignment, whatever the index, sets
        /// _paymentLogJson.DELIV_YN to "N" and stores nothing else.
        /// </summary>
        public int SelectedDelIndex
        {
            get { return 1; }
            set { _paymentLogJson.DELIV_YN = "N"; }
        }

        public string TotalAmount
        {
            get => _totalAmount;
            set
            {
                _totalAmount = value; OnPropertyChanged("TotalAmount");
            }
        }
        #endregion

        #region Data Methods
        /// <summary>
        /// Loads the lookup data the payment pages bind to: Branches, Agents, and the delivery fee
        /// kept in LocalCache.Instance.DeliveryAmount. The loading overlay is shown only when
        /// connectivity is present, and it is hidden again on both the normal path and the
        /// exception path.
        /// </summary>
        async Task InitializeDataAsync()
        {
            try
            {
                // With no connectivity, nothing is loaded and only the NoInternet popup is pushed.
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                    
                    var branchService = new BranchesServices();
                    var agentsService = new AgentService();
                    var payServ = new PaymentService();

                    var token = await Utilities.Instance.GetToken();
                    // The three fetches run only when the token is not equal to string.Empty. The
                    // loading overlay is still hidden below in that case.
                    if (token != string.Empty)
                    {
                        Branches = await branchService.GetBranchesLov();
                        // The fetched fee is kept in LocalCache, not on this view model.
                        // PayWithCard later reads it back as DELIV_FEE through GetValueOrDefault,
                        // which yields 0 if it was never set.
                        decimal amt = await payServ.GetDeliveryAmt("");

                        LocalCache.Instance.DeliveryAmount = amt;
                        // The agents call is the only fetch here that receives the token
                        // explicitly, along with the GetUsers address.
                        Agents = await agentsService.GetAgents(new Url(APIs.GetUsers), token);
                    }
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                }
            }
            catch (Exception ex)
            {
                // The exception text is read but not shown. The user sees only the general error
                // message.
                string msg = ex.Message;
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }

        /// <summary>
        /// Starts the payment, but only for an account whose email is confirmed. It fetches the
        /// user record by LocalCache.Instance.UserId with the bearer token. A confirmed user gets
        /// OnlinePaymentInfoPage with the policy ID and premium; an unconfirmed user is offered a
        /// resend of the confirmation email; a missing record resets the app. Because it is async
        /// void, callers cannot await it, and its errors go only through the catch below.
        /// </summary>
        public async void Pay()
        {
            try
            {
                UserDialogs.Instance.ShowLoading(Constants.Loading);
                var tokenTask = Utilities.Instance.GetToken();

                // If the token equals string.Empty, the only effect is that the loading overlay is
                // hidden.
                var token = await tokenTask;
                if (token != string.Empty)
                {
                    // check if the user has confirmed email
                    var userinfo = await APIs.GetUserInfo.SetQueryParam("id", $"{LocalCache.Instance.UserId}")
                                       .WithOAuthBearerToken(token)
                                       .GetAsync()
                                       .ReceiveJson<ReturnUserData>();

                    // A null user record is treated as an invalid account: local state is wiped
                    // and the app returns to its landing page.
                    if (userinfo != null)
                    {
                        if (userinfo.emailConfirmed)
                        {
                            UserDialogs.Instance.HideLoading();
                            await Navigation.PushPopupAsync(new OnlinePaymentInfoPage(_payData.ID, _payData.PREMIUM));
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            // ConfirmAsync returns true only for the Send Email button.
                            var result = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                            {
                                Title = "Account",
                                Message = "Your account is not confirmed. Please click on the button below to receive an email to confirm your account. You can only continue after confirming your account",
                                OkText = "Send Email",
                                CancelText = "Cancel"
                            });

                            if (result)
                            {
                                UserDialogs.Instance.ShowLoading(Constants.Loading);
                                var response = await APIs.ResendConfirmation.AppendPathSegment(LocalCache.Instance.UserId)
                                                              .WithOAuthBearerToken(token)
                                                              .GetJsonAsync<Response<int>>();
                                // The resend endpoint returns a Response<int>. Only its state flag
                                // decides between the success and error popups.
                                if (response.state)
                                {
                                    UserDialogs.Instance.HideLoading();
                                    await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, "Account confirmation email has been sent successfully. Please check it and click on the confirmation link."));
                                }
                                else
                                {
                                    UserDialogs.Instance.HideLoading();
                                    await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                                }
                            }
                            else
                            {
                                // After the user cancels, the code waits one second and then
                                // pushes the info popup saying confirmation is required.
                                await Task.Delay(1000);
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Other, "You can only continue if your account is confirmed", "Ok", "Info", "about.png"));
                            }
                        }
                    }
                    else
                    {
                        // App.Reset and Settings.ClearEverything run before the main page is
                        // replaced. On any platform other than Android or iOS, only this reset
                        // happens and no popup is shown.
                        App.Reset();
                        Settings.ClearEverything();

                        switch (Device.RuntimePlatform)
                        {
                            case Device.Android:
                                Application.Current.MainPage = new LandingPageMenuMaster();
                                await Navigation.PushPopupAsync(new PopupPage(PopupType.Other, "Your account is invalid", "Ok", "Info", "about.png"));
                                break;
                            case Device.iOS:
                                Application.Current.MainPage = new NavigationPage(new iOSLandingPage());
                                await Navigation.PushPopupAsync(new PopupPage(PopupType.Other, "Your account is invalid", "Ok", "Info", "about.png"));
                                break;
                        }
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }

        /// <summary>
        /// Creates the online checkout and hands the user to the checkout page. First it converts
        /// TotalAmount into the charge amount and builds _checkoutRequest. Next it sends the
        /// invoice and, on success, logs the payment using the invoice's CheckoutId. Only after the
        /// log succeeds does it store that id in _ePaymentTransToken and push OnlinePaymentPage.
        /// Any failed step, or any exception, ends in the PaymentError popup.
        /// </summary>
        public async Task PayWithCard()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);

                    var PayServ = new PaymentService();

                        // Unless the cached currency is the literal "GHS", TotalAmount is
                        // multiplied by CURRENCY_RATE. For example, TotalAmount "100" with a rate
                        // of 12 gives 1200. Because the rate is nullable, a null rate makes amt
                        // null. If TotalAmount is not numeric, Convert.ToDecimal throws and the
                        // catch shows the PaymentError popup.
                        decimal? amt = 0.00m;
                        if (LocalCache.Instance.PaymmentPageData.Json.CURRENCY != "GHS")
                        {
                            amt = Convert.ToDecimal(TotalAmount) * LocalCache.Instance.PaymmentPageData.Json.CURRENCY_RATE;
                        }
                        else
                        {
                            amt = Convert.ToDecimal(TotalAmount);
                        }

                        #region BUild a check out request
                        _checkoutRequest.Description = Constants.PaymentDescription;
                        _checkoutRequest.TotalAmount = amt;
                        _checkoutRequest.MerchantBusinessLogoUrl = "https://www.insurer.example/eportalbackend/content/images/logo.png";
                        // The reference is the policy ID followed by the current hour and minute,
                        // with no padding. For example, ID 57 at 9:05 gives "5795". This means two
                        // requests for the same policy in the same minute share a reference.
                        _checkoutRequest.ClientReference = $"{_payData.ID}{DateTime.Now.Hour}{DateTime.Now.Minute}";
                        _checkoutRequest.CallbackUrl = "https://www.insurer.example/eportalbackend/api/hubtel/responsev2";
                        _checkoutRequest.ReturnUrl = "https://www.insurer.example/eportal/payment/mobileconfirmation";
                        _checkoutRequest.MerchantAccountNumber = "YOUR_MERCHANT_ACCOUNT_NUMBER";
                        _checkoutRequest.CancellationUrl = "https://www.insurer.example/eportal/payment/cancelled";
                        _checkoutRequest.Items = new List<Item>
                        {
                            new Item
                            {
                                // The checkout carries a single line item whose unit price equals
                                // the request's total, so the item sum matches TotalAmount.
                                Quantity = 1,
                                Name = Constants.PaymentDescription,
                                UnitPrice = amt
                            }
                        };
                        #endregion

                        InvoiceResponse<InvoiceResponseDatav2> invoiceV2 = await PayServ.SendEPaymentInvoicev2(_checkoutRequest);

                       
                        // Only the state flag is checked. When it is true, the data.Data chain
                        // below is dereferenced without null checks, so a missing payload throws
                        // into the catch.
                        if (invoiceV2.state)
                        {
                            // update payment log table
                            _paymentLogJson.POL_ID = _payData.ID;
                            _paymentLogJson.CLIENT_ID = LocalCache.Instance.UserId;
                            // TOKEN in the log gets the same CheckoutId that later becomes
                            // _ePaymentTransToken. This links the log row to the status lookup
                            // made in CardPayConfirm.
                            _paymentLogJson.TOKEN = invoiceV2.data.Data.CheckoutId.ToString();
                            _paymentLogJson.ADDRESS = LocalCache.Instance.DELIVERY_ADDRESS;
                            _paymentLogJson.DELIV_YN = LocalCache.Instance.DELIVERY_YN;
                            _paymentLogJson.BRANCH = LocalCache.Instance.DELIVERY_BRANCH;
                            _paymentLogJson.REFERRAL = LocalCache.Instance.REF_BRANCH;
                            _paymentLogJson.EXTRA_PREM = LocalCache.Instance.EXTRA_PREM.ToString();
                            _paymentLogJson.PAYMENT_MODE = "HUBTEL";
                            // The log stores the unconverted TotalAmount, while the checkout used
                            // the converted amt. With TotalAmount "100" and a rate of 12, the log
                            // shows 100 and the checkout shows 1200.
                            _paymentLogJson.AMOUNT = Convert.ToDecimal(TotalAmount);
                            _paymentLogJson.DELIV_FEE = LocalCache.Instance.DeliveryAmount.GetValueOrDefault();



                            // Assigning through the property raises PropertyChanged for
                            // PaymentReturn. The result's State flag decides whether the user is
                            // sent to the checkout page.
                            PaymentReturn = await PayServ.LogPayment(_paymentLogJson);
                            if (PaymentReturn.State)
                            {
                                // This must happen before CardPayConfirm runs, which queries the
                                // payment status with this value.
                                _ePaymentTransToken = invoiceV2.data.Data.CheckoutId.ToString();
                                UserDialogs.Instance.HideLoading();
                                

                                // The page gets the checkout URL and the checkout id. It also gets
                                // the unconverted TotalAmount, not the amount charged.
                                await _navigation.PushAsync(
                                            new OnlinePaymentPage(invoiceV2.data.Data.CheckoutUrl, _ePaymentTransToken, Convert.ToDecimal(TotalAmount), 
                                                 _payData.ID));
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PaymentError)));
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PaymentError)));
                        }
                    
                }
                else
                {
                    // Without connectivity, no loading overlay is shown and nothing is sent.
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PaymentError)));
            }
        }

        /// <summary>
        /// Checks the checkout started by PayWithCard and finishes the purchase. The status is
        /// looked up by _ePaymentTransToken. Only a state of true, non-null data, ResponseCode
        /// "0000" and Status "Success" together lead on to policy confirmation. After that, the
        /// receipt is fetched and sent, and the summary popup appears. Each earlier exit shows its
        /// own error popup.
        /// </summary>
        public async Task CardPayConfirm()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);

                    var PayServ = new PaymentService();
                    // If PayWithCard has not succeeded on this instance, _ePaymentTransToken still
                    // holds whatever it was given before, possibly null, and that value is what
                    // gets queried.
                    var payStatus = await PayServ.GetRCResponse(_ePaymentTransToken);

                    // A false state means the lookup itself failed. The user gets the
                    // ConfirmationError message, not a payment-status message.
                    if (payStatus.state)
                    {
                        // Non-null data is treated as a payment record. Null data means the
                        // checkout has not completed, which gets its own message.
                        if (payStatus.data != null)
                        {
                            //pay status found
                            if (payStatus.data?.ResponseCode == "0000")
                            {
                                //transaction success
                                if (payStatus.data?.Status == "Success")
                                {
                                    // The confirmation payload puts the whole customer name in
                                    // firstName and leaves lastName empty. The payment mode is
                                    // fixed to the same string used in the payment log.
                                    _confirmPayJson.email = LocalCache.Instance.CustomerEmail;
                                    _confirmPayJson.firstName = LocalCache.Instance.CustomerName;
                                    _confirmPayJson.lastName = "";
                                    _confirmPayJson.paymentMode = "HUBTEL";
                                    // The policy is confirmed by the ID of _payData. ConfirmPay
                                    // then holds the policy number that later goes on the receipts
                                    // and the summary.
                                    ConfirmPay = await PayServ.Confirm(_payData.ID.ToString(), _confirmPayJson);

                                    if (ConfirmPay.state)
                                    {
                                        // A failed receipt fetch does not undo the confirmation.
                                        // It leads to the same summary popup, without sending the
                                        // receipt text.
                                        ReceiptResponse = await PayServ.GetReceipt(_payData.ID.ToString());
                                        if (ReceiptResponse.state)
                                        {
                                            // GetCustomerReceipt runs while ReceiptResponse still
                                            // holds the fetched receipt, so that receipt number
                                            // goes into the message. The next call then replaces
                                            // ReceiptResponse with the send result.
                                            _receipt.message = GetCustomerReceipt();
                                            _receipt.phone = LocalCache.Instance.UserTel;
                                            ReceiptResponse = await PayServ.SendReceipt(_receipt);

                                            if (ReceiptResponse.state)
                                            {
                                                // The summary popup is shown whether or not the send
                                                // succeeded. The two branches differ only in which
                                                // ReceiptResponse produced them.
                                                UserDialogs.Instance.HideLoading();
                                                LocalCache.Instance.BuyingForCustomer = false;
                                                // PolicyMaturityDate.Value throws if the cached date
                                                // is null. That sends control to the catch and the
                                                // ConfirmationError popup, even though the policy
                                                // was already confirmed.
                                                await _navigation.PushPopupAsync(new PaymentSummaryPage
                                                    (
                                                        ConfirmPay.PH_POL_NO,
                                                        LocalCache.Instance.CustomerName,
                                                        LocalCache.Instance.PolicyMaturityDate.Value.ToString("d"),
                                                        _payData.PREMIUM.ToString(CultureInfo.InvariantCulture),
                                                        LocalCache.Instance.PolicyType
                                                    ));
                                            }
                                            else
                                            {
                                                UserDialogs.Instance.HideLoading();
                                                LocalCache.Instance.BuyingForCustomer = false;
                                                await _navigation.PushPopupAsync(new PaymentSummaryPage
                                                    (
                                                        ConfirmPay.PH_POL_NO,
                                                        LocalCache.Instance.CustomerName,
                                                        LocalCache.Instance.PolicyMaturityDate.Value.ToString("d"),
                                                        _payData.PREMIUM.ToString(CultureInfo.InvariantCulture),
                                                        LocalCache.Instance.PolicyType
                                                    ));
                                            }
                                        }
                                        else
                                        {
                                            UserDialogs.Instance.HideLoading();
                                            await _navigation.PushPopupAsync(new PaymentSummaryPage
                                                (
                                               ConfirmPay.PH_POL_NO,
                                               LocalCache.Instance.CustomerName,
                                               LocalCache.Instance.PolicyMaturityDate.Value.ToString("d"),
                                               _payData.PREMIUM.ToString(CultureInfo.InvariantCulture),
                                               LocalCache.Instance.PolicyType
                                                ));
                                            // In this branch BuyingForCustomer is cleared after
                                            // the popup is pushed, while the other two branches
                                            // clear it before.
                                            LocalCache.Instance.BuyingForCustomer = false;

                                        }
                                    }
                                    else
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        // The server's own message is shown when confirmation
                                        // fails.
                                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, ConfirmPay.message));
                                    }
                                }
                                else
                                {
                                    UserDialogs.Instance.HideLoading();
                                    // The status record reported something other than "Success",
                                    // and its Description is shown as the error text.
                                    await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, payStatus.data?.Description));
                                }
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                // A ResponseCode other than "0000" also shows the record's
                                // Description.
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, payStatus.data?.Description));
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "Payment is still not completed. Please make sure you successfully complete payment before confirming."));
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.ConfirmationError)));
                    }
                }
                else
                {
                    // Without connectivity the status is not queried, so the checkout id stays
                    // stored for a later retry.
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.ConfirmationError)));
            }
        }

        /// <summary>
        /// Builds the text message sent after confirmation. It reads ReceiptResponse.receipt and
        /// ConfirmPay.PH_POL_NO, so it is only meaningful after Confirm and GetReceipt have filled
        /// them. The premium here is PREMIUM alone, with no extra premium added. A null maturity
        /// date is written as an empty value.
        /// </summary>
        public string GetCustomerReceipt()
        {
            return "SOLRALIX INSURANCE PREMIUM PAYMENT RECEIPT \nRECEIPT NO: " + ReceiptResponse.receipt +
                   " \nPOLICY NUMBER: " + ConfirmPay.PH_POL_NO +
                   "\nPOLICY HOLDER: " + LocalCache.Instance.CustomerName +
                   "\nPOLICY TYPE: " + LocalCache.Instance.PolicyType + " \n" +
                   $"PREMIUM: {_payData.PREMIUM}\n" +
                   $"POLICY MATURITY DATE: {LocalCache.Instance.PolicyMaturityDate}";
        }

        /// <summary>
        /// Unlike GetCustomerReceipt, this version adds the extra premium to the base premium. For
        /// example, PREMIUM 200 and EXTRA_PREM "50" print as 250. The maturity date uses the
        /// default DateTime formatting of the current culture.
        /// </summary>
        public string GetCustomerReceiptForCustomer()
        {
            return "RALNOVAN INSURANCE POLICY RECEIPT \nRECEIPT NO: " + ReceiptResponse.receipt +
                   " \nPOLICY NUMBER: " + ConfirmPay.PH_POL_NO +
                   "\nPOLICY HOLDER: " + LocalCache.Instance.CustomerName +
                   "\nPOLICY TYPE: " + LocalCache.Instance.PolicyType + " \n" +
                   $"PREMIUM: {_payData.PREMIUM + Convert.ToDecimal(LocalCache.Instance.EXTRA_PREM)}\n" +
                   $"POLICY MATURITY DATE: {LocalCache.Instance.PolicyMaturityDate}";
        }

        /// <summary>
        /// Same as GetCustomerReceiptForCustomer, plus an agent line filled from
        /// LocalCache.Instance.FullName, the name of the signed-in user.
        /// </summary>
        public string GetAgentReceiptForCustomer()
        {
            return "RALNOVAN INSURANCE POLICY RECEIPT \nRECEIPT NO: " + ReceiptResponse.receipt +
                   " \nPOLICY NUMBER: " + ConfirmPay.PH_POL_NO +
                   "\nPOLICY HOLDER: " + LocalCache.Instance.CustomerName +
                   "\nAGENT NAME: " + LocalCache.Instance.FullName +
                   "\nPOLICY TYPE: " + LocalCache.Instance.PolicyType + " \n" +
                   $"PREMIUM: {_payData.PREMIUM + Convert.ToDecimal(LocalCache.Instance.EXTRA_PREM)}\n" +
                   $"POLICY MATURITY DATE: {LocalCache.Instance.PolicyMaturityDate}";
        }

        /// <summary>
        /// Same layout as the agent receipt, but LocalCache.Instance.FullName is labelled as the
        /// broker name.
        /// </summary>
        public string GetBrokerReceiptForCustomer()
        {
            return "RALNOVAN INSURANCE POLICY RECEIPT \nRECEIPT NO: " + ReceiptResponse.receipt +
                   " \nPOLICY NUMBER: " + ConfirmPay.PH_POL_NO +
                   "\nPOLICY HOLDER: " + LocalCache.Instance.CustomerName +
                   "\nBROKER NAME: " + LocalCache.Instance.FullName +
                   "\nPOLICY TYPE: " + LocalCache.Instance.PolicyType + " \n" +
                   $"PREMIUM: {_payData.PREMIUM + Convert.ToDecimal(LocalCache.Instance.EXTRA_PREM)}\n" +
                   $"POLICY MATURITY DATE: {LocalCache.Instance.PolicyMaturityDate}";
        }

        /// <summary>
        /// Produces the same text as GetCustomerReceiptForCustomer: the extra premium is added and
        /// no agent or broker line is included.
        /// </summary>
        public string GetAdmReceiptForCustomer()
        {
            return "RALNOVAN INSURANCE POLICY RECEIPT \nRECEIPT NO: " + ReceiptResponse.receipt +
                   " \nPOLICY NUMBER: " + ConfirmPay.PH_POL_NO +
                   "\nPOLICY HOLDER: " + LocalCache.Instance.CustomerName +
                   "\nPOLICY TYPE: " + LocalCache.Instance.PolicyType + " \n" +
                   $"PREMIUM: {_payData.PREMIUM + Convert.ToDecimal(LocalCache.Instance.EXTRA_PREM)}\n" +
                   $"POLICY MATURITY DATE: {LocalCache.Instance.PolicyMaturityDate}";
        }
        #endregion
    }
}
