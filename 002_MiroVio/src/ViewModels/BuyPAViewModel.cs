/*
 * Backs the personal accident purchase form and works like the motor flow. It loads only the
 * currency list on construction and binds the form to PaPremium. BuyPaCommand checks the terms
 * flag, validates with PAPremiumValidator, and then calls Post. Post stamps the request, caches
 * the contact details, sends the request through PaService, and opens PremiumDisplayPage on
 * success. The reply is typed as a PostReturnJson<MotorPremiumReturnJson>, the same shape the
 * motor flow uses.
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
    public class BuyPAViewModel : BaseViewModel
    {
        /// <summary>
        /// The bound request; Post writes STATUS, PLATFORM and CLIENT_ID onto this instance before
        /// sending.
        /// </summary>
        private PAPremium _paPremium = new PAPremium();
        private PostReturnJson<MotorPremiumReturnJson> _grossPremium;
        private IList<makelov> _curren = new List<makelov>();
        private bool _acceptTerms;
        private Command _buyPaCommand;

        /// <summary>
        /// Fixed choice lists for occupation class and other activities, exposed for binding.
        /// </summary>
        public List<string> Job { get; } = new List<string>
        {
            "Clerical",
            "Non-Clerical"
        };

        public List<string> OtherActivities { get; } = new List<string>
        {
            "Sporting activities",
            "Other hazardous activities"
        };

        public PAPremium PaPremium
        {
            get
            {
                return _paPremium;
            }
            set
            {
                _paPremium = value;
                OnPropertyChanged("PaPremium");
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
        /// Created on first read and reused afterwards.
        /// </summary>
        public Command BuyPaCommand => _buyPaCommand ??= new Command(async () => await ExecuteBuyCommand());

        public BuyPAViewModel(INavigation navigation)
        {
            // Not awaited, so Curren fills in after the constructor returns.
            InitializeDataAsync();
            Validator = new PAPremiumValidator();
            _navigation = navigation;
        }

        async Task InitializeDataAsync()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                    // Currencies come from VehicleMakeService, the same call the motor form uses.
                    Curren = await new VehicleMakeService().GetCurrenciesLov();
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.NoInternet));
                }
            }
            catch (Exception)
            {
                // Closes the loading dialog that may still be open before showing the general
                // error popup.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }

        protected async Task ExecuteBuyCommand()
        {
            if (_acceptTerms)
            {
                ValidationResult result = Validator.Validate(_paPremium);
                if (result.IsValid)
                {
                    // Post is async void; this returns at its first await and Post handles its own
                    // failures.
                    Post();
                }
                else
                {
                    // Each failure gets a 3 s toast, with a new one every 1.5 s.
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
                    _paPremium.STATUS = Constants.New;
                    _paPremium.PLATFORM = Device.RuntimePlatform;
                    _paPremium.CLIENT_ID = LocalCache.Instance.UserId;
                    // The phone number comes from PHONE here, where the motor request uses
                    // PHONE_NO.
                    LocalCache.Instance.CustomerName = _paPremium.FULL_NAME;
                    LocalCache.Instance.CustomerEmail = _paPremium.EMAIL;
                    LocalCache.Instance.CustomerPhone = _paPremium.PHONE;
                    GrossPremium = await new PaService().Premium(_paPremium);
                    UserDialogs.Instance.HideLoading();
                    if (GrossPremium.state)
                    {
                        // Product is the fixed key "Pa" rather than a value from the form, and
                        // SumInsured is formatted with "N", e.g. 10000 gives "10,000.00" in an
                        // English culture.
                        LocalCache.Instance.PaymmentPageData = new PaymentPageData
                        {
                            Json = GrossPremium.data,
                            StartDate = _paPremium.START_DATE,
                            EndDate = _paPremium.END_DATE,
                            Product = "Pa",
                            SumInsured = _paPremium.SUM_INSURED.ToString("N")
                        };
                        await _navigation.PushPopupAsync(new PremiumDisplayPage(GrossPremium.data, _paPremium.SUM_INSURED, "Payment", GrossPremium.data.CURRENCY));
                    }
                    else
                    {
                        // A false state shows the server message in an info popup.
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
                // A null reply also lands here, because reading its state throws.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
            }
        }
    }
}
