/*
 * Backs the motor insurance purchase form. On construction it loads the vehicle-make and currency
 * lists, and the view edits MotorPremium directly. BuyMotorCommand checks the terms flag, then
 * validates MotorPremium, and only then calls Post. Post stamps the request, stores the customer
 * contact details in LocalCache.Instance and sends the request to BuyMotorService. When the reply
 * succeeds, it stores PaymmentPageData and opens PremiumDisplayPage. Network checks, loading
 * dialogs and error popups surround both server calls.
 */
using Acr.UserDialogs;
using FluentValidation.Results;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Lovs;
using MiroVio.Models.ProductModels;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using MiroVio.Views.PaymentPages;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class BuyMotorViewModel : BaseViewModel
    {
        /// <summary>
        /// The request object the form binds to. It starts as an empty MotorPremium so bindings
        /// have a target before any input, and Post writes STATUS, PLATFORM and CLIENT_ID onto this
        /// same instance just before sending it.
        /// </summary>
        private MotorPremium _motorPremium = new MotorPremium();
        /// <summary>
        /// Last reply from the premium service; null until the first Post and replaced on every
        /// attempt.
        /// </summary>
        private PostReturnJson<MotorPremiumReturnJson> _grossPremium;
        /// <summary>
        /// Vehicle makes loaded by InitializeDataAsync; starts empty so bindings see an empty list
        /// rather than null when there is no connection or loading fails.
        /// </summary>
        private IList<makelov> _mProducts = new List<makelov>();
        private IList<makelov> _curren = new List<makelov>();
        private bool _acceptTerms;
        private Command _buyMotorCommand;

        /// <summary>
        /// Engine capacity bands; each pairs a short Code with the band text in Name, e.g. CC2 for
        /// capacities between 1600 and 2000.
        /// </summary>
        public List<CubicCapacity> cCapacity { get; } = new List<CubicCapacity>
        {
            new CubicCapacity { Code = "CC1", Name = "less than or equal to 1600" },
            new CubicCapacity { Code = "CC2", Name = "Between 1600 and 2000" },
            new CubicCapacity { Code = "CC3", Name = "Above 2000" }
        };

        public List<string> BodyTypes { get; } = new List<string>
        {
            "SALOON",
            "STATION WAGON",
            "SUV",
            "PICK UP",
            "BUS",
            "TRUCK",
            "MOTOR CYCLE"
        };

        public List<string> IdTypes { get; } = new List<string>
        {
            "GHANA CARD",
            "PASSPORT",
            "DRIVER'S LICENSE",
            "VOTER ID"
        };

        public MotorPremium MotorPremium
        {
            get
            {
                return _motorPremium;
            }
            set
            {
                _motorPremium = value;
                OnPropertyChanged("MotorPremium");
            }
        }

        public PostReturnJson<MotorPremiumReturnJson> GrossPremium
        {
            get
            {
                return _grossPremium;
            }
            set
            {
                _grossPremium = value;
                OnPropertyChanged("GrossPremium");
            }
        }

        public IList<makelov> MProducts
        {
            get
            {
                return _mProducts;
            }
            set
            {
                _mProducts = value;
                OnPropertyChanged("MProducts");
            }
        }

        public IList<makelov> Curren
        {
            get
            {
                return _curren;
            }
            set
            {
                _curren = value;
                OnPropertyChanged("Curren");
            }
        }

        public bool AcceptTerms
        {
            get
            {
                return _acceptTerms;
            }
            set
            {
                _acceptTerms = value;
                OnPropertyChanged("AcceptTerms");
            }
        }

        /// <summary>
        /// Built on first read and then reused, so every binding gets the same Command instance.
        /// </summary>
        public Command BuyMotorCommand => _buyMotorCommand ??= new Command(async () => await ExecuteBuyCommand());

        public BuyMotorViewModel(INavigation navigation)
        {
            // Not awaited: the constructor returns at once and MProducts and Curren arrive later
            // through their change notifications.
            InitializeDataAsync();
            Validator = new MotorPremiumValidator();
            _navigation = navigation;
        }

        /// <summary>
        /// Fetches makes and then currencies one after the other behind a loading dialog; with no
        /// connection it shows the no-internet popup and leaves both lists empty.
        /// </summary>
        async Task InitializeDataAsync()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                    var vehicleMakeService = new VehicleMakeService();
                    MProducts = await vehicleMakeService.GetMProductsLov();
                    Curren = await vehicleMakeService.GetCurrenciesLov();
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.NoInternet));
                }
            }
            catch (Exception)
            {
                // If the currency call fails after the makes arrived, MProducts keeps its new
                // value; the loading dialog is hidden here so it does not stay over the error
                // popup.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }

        /// <summary>
        /// Checks run in a fixed order: terms acceptance, then validation, then Post.
        /// </summary>
        protected async Task ExecuteBuyCommand()
        {
            if (_acceptTerms)
            {
                ValidationResult result = Validator.Validate(_motorPremium);
                if (result.IsValid)
                {
                    // Post is async void, so this returns once Post reaches its first await;
                    // Post's own catch handles its failures.
                    Post();
                }
                else
                {
                    // Shows each failure in turn, starting a 3 s toast every 1.5 s; with three
                    // failures the loop takes about 4.5 s.
                    foreach (ValidationFailure failure in result.Errors)
                    {
                        UserDialogs.Instance.Toast(failure.ErrorMessage, TimeSpan.FromSeconds(3));
                        await Task.Delay(TimeSpan.FromSeconds(1.5));
                    }
                }
            }
            else
            {
                UserDialogs.Instance.Toast("Please read and accept the terms and conditions");
            }
        }

        public async void Post()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                    // Stamps status, device platform and the cached user id onto the request
                    // before it is sent.
                    _motorPremium.STATUS = Constants.New;
                    _motorPremium.PLATFORM = Device.RuntimePlatform;
                    _motorPremium.CLIENT_ID = LocalCache.Instance.UserId;
                    // Keeps the buyer's contact details in LocalCache.Instance alongside the
                    // payment data stored below.
                    LocalCache.Instance.CustomerName = _motorPremium.FULL_NAME;
                    LocalCache.Instance.CustomerEmail = _motorPremium.EMAIL;
                    LocalCache.Instance.CustomerPhone = _motorPremium.PHONE_NO;
                    GrossPremium = await new BuyMotorService().Premium(_motorPremium);
                    // Hidden before branching so neither popup opens under the loading dialog.
                    UserDialogs.Instance.HideLoading();
                    if (GrossPremium.state)
                    {
                        // SumInsured uses the "N" format, so a vehicle value of 25000 becomes
                        // "25,000.00" in an English culture; the separators follow the current
                        // culture.
                        LocalCache.Instance.PaymmentPageData = new PaymentPageData
                        {
                            Json = GrossPremium.data,
                            StartDate = _motorPremium.START_DATE,
                            EndDate = _motorPremium.END_DATE,
                            Product = _motorPremium.PRODUCT,
                            SumInsured = _motorPremium.VEHICAL_VAL.ToString("N")
                        };
                        await _navigation.PushPopupAsync(new PremiumDisplayPage(GrossPremium.data, _motorPremium.VEHICAL_VAL, "Payment", GrossPremium.data.CURRENCY));
                    }
                    else
                    {
                        // A reply with a false state shows the server's message in an info popup
                        // and stays on the form.
                        await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Other, GrossPremium.message, "OK", "Info", "about.png"));
                    }
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.NoInternet));
                }
            }
            catch (Exception)
            {
                // Any exception ends here, including a null reply, whose state read throws; the
                // dialog shown earlier is closed before the error popup.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
            }
        }
    }
}
