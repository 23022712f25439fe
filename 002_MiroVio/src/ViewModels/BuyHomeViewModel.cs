/*
 * Drives the home insurance purchase form. It loads the cover and currency option lists. When the
 * user buys, it checks terms acceptance and validation rules, posts the quote for a premium, saves
 * customer and payment data in LocalCache, and shows the premium popup. Validation errors are
 * toasted one by one, while missing connectivity and exceptions show popups. HomePremium is the
 * form's bound object and the same instance that Post stamps and sends.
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
    public class BuyHomeViewModel : BaseViewModel
    {
        private HomePremium _homePremium = new HomePremium();
        private PostReturnJson<MotorPremiumReturnJson> _grossPremium;
        private IList<makelov> _homeCovers = new List<makelov>();
        private IList<makelov> _curren = new List<makelov>();
        private bool _acceptTerms;
        private Command _buyHomeCommand;

        public HomePremium HomePremium
        {
            get
            {
                return _homePremium;
            }
            set
            {
                _homePremium = value;
                OnPropertyChanged("HomePremium");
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

        public IList<makelov> HomeCovers
        {
            get
            {
                return _homeCovers;
            }
            set
            {
                _homeCovers = value;
                OnPropertyChanged("HomeCovers");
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
        /// The command is created on first access and then reused, so every binding gets the same
        /// command.
        /// </summary>
        public Command BuyHomeCommand => _buyHomeCommand ??= new Command(async () => await ExecuteBuyCommand());

        public BuyHomeViewModel(INavigation navigation)
        {
            // Started without awaiting: the constructor returns while the lists load, and
            // HomeCovers and Curren raise PropertyChanged when they arrive.
            InitializeDataAsync();
            Validator = new HomePremiumValidator();
            _navigation = navigation;
        }

        /// <summary>
        /// Both lists load under one loading indicator; if either call throws, the catch hides the
        /// indicator and shows the general error popup.
        /// </summary>
        async Task InitializeDataAsync()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                    HomeCovers = await new HomeService().GetHomeLov();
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
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }

        protected async Task ExecuteBuyCommand()
        {
            // Terms are checked first, and validation runs only once AcceptTerms is true.
            if (_acceptTerms)
            {
                ValidationResult result = Validator.Validate(_homePremium);
                if (result.IsValid)
                {
                    // Post is async void and not awaited, so the command completes before the
                    // premium request does.
                    Post();
                }
                else
                {
                    // Each failure gets a 3-second toast with 1.5 seconds between them, so three
                    // errors take about 4.5 seconds to go through.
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
                    // STATUS, PLATFORM and CLIENT_ID are stamped here rather than taken from the
                    // form.
                    _homePremium.STATUS = Constants.New;
                    _homePremium.PLATFORM = Device.RuntimePlatform;
                    _homePremium.CLIENT_ID = LocalCache.Instance.UserId;
                    // For example, building 200000, rent 0, contents 50000, PL 10000 and PA 5000
                    // give 265000, which is later shown as 265,000.00 by the "N" format in an
                    // English culture.
                    _homePremium.TOTAL_SI = _homePremium.BUILDING_SI + _homePremium.RENT_SI
                        + _homePremium.CONTENT_SI + _homePremium.PL_SI + _homePremium.PA_SI;
                    // Customer details are cached before the request, so they remain in LocalCache
                    // even if the premium call fails.
                    LocalCache.Instance.CustomerName = _homePremium.FULL_NAME;
                    LocalCache.Instance.CustomerEmail = _homePremium.EMAIL;
                    LocalCache.Instance.CustomerPhone = _homePremium.PHONE_NUMBER;
                    GrossPremium = await new BuyHomeService().Premium(_homePremium);
                    UserDialogs.Instance.HideLoading();
                    // When state is false, the response message is shown in an info popup and no
                    // payment data is stored.
                    if (GrossPremium.state)
                    {
                        // Payment data is stored before the popup is pushed; the popup also
                        // receives the premium data, total sum insured and currency directly.
                        LocalCache.Instance.PaymmentPageData = new PaymentPageData
                        {
                            Json = GrossPremium.data,
                            StartDate = _homePremium.START_DATE,
                            EndDate = _homePremium.END_DATE,
                            Product = "Home",
                            SumInsured = _homePremium.TOTAL_SI.ToString("N")
                        };
                        await _navigation.PushPopupAsync(new PremiumDisplayPage(GrossPremium.data, _homePremium.TOTAL_SI, "Payment", GrossPremium.data.CURRENCY));
                    }
                    else
                    {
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
                // Hides any loading indicator still showing, then reports a premium generation
                // error; a null GrossPremium throws on .state and ends up here too.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
            }
        }
    }
}
