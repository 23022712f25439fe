/*
 * Backs a motor insurance quote form. On construction it loads product and currency lists from
 * VehicleMakeService into bindable lists. The quote command validates the MotorPremium model and
 * then calls Post. Post stamps status and platform, caches the model in
 * LocalCache.Instance.MotorQuote, asks MotorService for a premium and, on success, writes the
 * returned ID back onto the cached quote before opening PremiumDisplayPage. Any failure, or having
 * no connection, ends in a popup page instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Lovs;
using MiroVio.Models.ProductModels;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;


namespace MiroVio.ViewModels
{
    /// <summary>
    /// Relies on Validator and _navigation from BaseViewModel, which the constructor assigns before
    /// any command can run.
    /// </summary>
    public class MainMotorPremiumViewModel : BaseViewModel
    {
        /// <summary>
        /// The form model that the page edits, Validator checks, Post sends and LocalCache stores;
        /// the MotorPremium property exposes it.
        /// </summary>
        MotorPremium _motorPremium = new MotorPremium();
        IList<makelov> _mProducts = new List<makelov>();
        IList<makelov> _mRisks = new List<makelov>();
        /// <summary>
        /// Currency list filled by InitializeDataAsync.
        /// </summary>
        IList<makelov> _curren = new List<makelov>();
        /// <summary>
        /// Last response from MotorService.Premium; its state flag chooses between the result page
        /// and the error popup.
        /// </summary>
        private PostReturnJson<MotorPremiumReturnJson> _grossPremium;
        bool _isBusy;
        Command _quoteCommand;
        bool _isInitializing;
        /// <summary>
        /// Fixed set of three engine-size bands; codes CC1 to CC3 are what a selection carries.
        /// </summary>
        public List<CubicCapacity> cCapacity { get; } = new List<CubicCapacity> {
            new CubicCapacity { Code = "CC1", Name = "less than or equal to 1600" },
            new CubicCapacity { Code = "CC2", Name = "Between 1600 and 2000" },
            new CubicCapacity { Code = "CC3", Name = "Above 2000" }
        };

        public bool IsInitializing
        {
            get => _isInitializing;
            set { _isInitializing = value; OnPropertyChanged(nameof(IsInitializing)); }
        }

        public IList<makelov> MProducts
        {
            get => _mProducts;
            set { _mProducts = value; OnPropertyChanged(nameof(MProducts)); }
        }
        public IList<makelov> MRisks
        {
            get => _mRisks;
            set { _mRisks = value; OnPropertyChanged(nameof(MRisks)); }
        }
        public IList<makelov> Curren
        {
            get => _curren;
            set { _curren = value; OnPropertyChanged(nameof(Curren)); }
        }
        public bool IsBusy
        {
            get => _isBusy;
            // Also raises NotIsBusy, so bindings on the inverse flag refresh together with IsBusy.
            set { _isBusy = value; OnPropertyChanged(nameof(IsBusy)); OnPropertyChanged(nameof(NotIsBusy)); }
        }

        public bool NotIsBusy => !IsBusy;

        public PostReturnJson<MotorPremiumReturnJson> GrossPremium
        {
            get => _grossPremium;
            set { _grossPremium = value; OnPropertyChanged(nameof(GrossPremium));}
        }

        public MotorPremium MotorPremium
        {
            get => _motorPremium;
            set { _motorPremium = value;OnPropertyChanged(nameof(MotorPremium));}
        }

        /// <summary>
        /// Created on first access and cached in _quoteCommand, so every later read returns the
        /// same Command instance.
        /// </summary>
        public Command QuoteCommand =>
            _quoteCommand ?? (_quoteCommand = new Command(async () => await ExecuteQuoteCommand()));
        /// <summary>
        /// Posts only a valid model; otherwise each error is toasted in turn, 1.5 seconds apart, so
        /// three errors finish starting about 3 seconds after the first.
        /// </summary>
        protected async Task ExecuteQuoteCommand()
        {
            // ValidationResult arguments passed to Validate function.  
            ValidationResult results = Validator.Validate(_motorPremium);
            //check validations
            if (results.IsValid)
            {
                // Post is async void and is not awaited, so this method returns before the premium
                // request completes.
                Post();
            }
            else
            {
                foreach (ValidationFailure failure in results.Errors)
                    {
                        UserDialogs.Instance.Toast(failure.ErrorMessage, TimeSpan.FromSeconds(3));
                        await Task.Delay(TimeSpan.FromSeconds(1.5));
                    }
            }
        }
        
        /// <summary>
        /// Runs Post directly, without the validation step that QuoteCommand performs.
        /// </summary>
        public ICommand PostCommand { get; set; }
        public MainMotorPremiumViewModel(INavigation navigation)
        {
            // Started without awaiting, so the constructor continues while the lists are still
            // loading.
            InitializeDataAsync();
            Validator = new MotorQuotePageValidator();
            _navigation = navigation;
            PostCommand = new Command(Post);
        }
        /// <summary>
        /// Loads lists only when a connection is reported; MRisks is not filled here and keeps its
        /// empty list.
        /// </summary>
        private async Task InitializeDataAsync()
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
            catch (Exception exception)
            {
                // Hides the indicator that may have been shown before the failing call, then shows
                // the general error popup.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }
        public async void Post()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    // The model is cached before the request, so the cache holds it even if the
                    // premium call fails.
                    LocalCache.Instance.MotorQuote = _motorPremium;
                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                    var motorService = new MotorService();
                    _motorPremium.STATUS = Constants.New;
                    // On any platform other than Android or iOS, PLATFORM keeps whatever value it
                    // already had.
                    switch (Device.RuntimePlatform)
                    {
                        case "Android":
                            _motorPremium.PLATFORM = Constants.Android;
                            break;
                        case "iOS":
                            _motorPremium.PLATFORM = Constants.iOS;
                            break;
                    }
                    GrossPremium = await motorService.Premium(_motorPremium);
                    if (GrossPremium.state)
                    {
                        UserDialogs.Instance.HideLoading();
                        // Stores the quote's server ID on the cached model for later payment
                        // pages.
                        LocalCache.Instance.MotorQuote.QH_SYS_ID = GrossPremium.data.ID;
                        // A logged-in user gets the product label "Motor" as the third argument;
                        // otherwise null is passed there.
                        if (LocalCache.Instance.LoginStatus)
                        {
                            await _navigation.PushPopupAsync(new Views.PaymentPages.PremiumDisplayPage(GrossPremium.data, _motorPremium.VEHICAL_VAL, "Motor", _motorPremium.CURRENCY));
                        }
                        else
                        {
                            await _navigation.PushPopupAsync(new Views.PaymentPages.PremiumDisplayPage(GrossPremium.data, _motorPremium.VEHICAL_VAL, null, _motorPremium.CURRENCY));
                        }

                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
                    }
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.NoInternet));
                }
            }

            catch (Exception exception)
            {
                // Any exception from the request or the popups is reported as a premium generation
                // error.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
            }
        }
    }
}
