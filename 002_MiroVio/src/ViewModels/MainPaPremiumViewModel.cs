/*
 * Backs a personal accident quote form. It loads only the currency list at start-up. After
 * validation, Post rewrites the job label into a code, fixes currency and status, caches the model
 * in LocalCache.Instance.PAQuote, and requests a premium from PaQuoteService. On success it stores
 * the returned ID on the cached quote and opens PremiumDisplayPage with the sum insured; on
 * failure it opens an error popup.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Models.ProductModels;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;


namespace MiroVio.ViewModels
{
    /// <summary>
    /// Relies on Validator and _navigation from BaseViewModel, both set in the constructor.
    /// </summary>
    public class MainPaPremiumViewModel : BaseViewModel
    {
        /// <summary>
        /// Form model edited by the page, checked by Validator and sent by Post.
        /// </summary>
        PAPremium _paPremium = new PAPremium();
        IList<Models.Lovs.makelov> _curren = new List<Models.Lovs.makelov>();
        /// <summary>
        /// Uses the motor return type for the PA premium response; only its state, data and data.ID
        /// are read here.
        /// </summary>
        private PostReturnJson<MotorPremiumReturnJson> _grossPremium;
        bool _isBusy;
        Command _quoteCommand;
        bool _isInitializing;
        /// <summary>
        /// Display labels for the work-nature picker; Post maps exactly these two strings to codes.
        /// </summary>
        public List<string> Job { get; } = new List<string> {
            "Clerical",
            "Non-Clerical"
        };
        public bool IsInitializing
        {
            get => _isInitializing;
            set { _isInitializing = value; OnPropertyChanged(nameof(IsInitializing)); }
        }
        public IList<Models.Lovs.makelov> Curren
        {
            get => _curren;
            set { _curren = value; OnPropertyChanged(nameof(Curren)); }
        }

        public PAPremium PaPremium
        {
            get => _paPremium;
            set { _paPremium = value; OnPropertyChanged(nameof(PaPremium));}
        }
        public bool IsBusy
        {
            get => _isBusy;
            set { _isBusy = value; OnPropertyChanged(nameof(IsBusy)); OnPropertyChanged(nameof(NotIsBusy)); }
        }
        public bool NotIsBusy => !IsBusy;
        public PostReturnJson<MotorPremiumReturnJson> GrossPremium
        {
            get => _grossPremium;
            set { _grossPremium = value; OnPropertyChanged(nameof(GrossPremium));}
        }
        /// <summary>
        /// Built once on first access and reused afterwards.
        /// </summary>
        public Command QuoteCommand =>
            _quoteCommand ?? (_quoteCommand = new Command(async () => await ExecuteQuoteCommand()));
        /// <summary>
        /// Valid models go to Post; otherwise errors are toasted one at a time with 1.5 second
        /// gaps.
        /// </summary>
        protected async Task ExecuteQuoteCommand()
        {
            // ValidationResult arguments passed to Validate function.  
            ValidationResult results = Validator.Validate(_paPremium);
            //check validations
            if (results.IsValid)
            {
                // Not awaited, because Post is async void.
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
        /// Calls Post without running the validator first.
        /// </summary>
        public ICommand PostCommand { get; set; }
        public MainPaPremiumViewModel(Xamarin.Forms.INavigation navigation)
        {
            // Runs without awaiting, so the list may still be loading after construction ends.
            InitializeDataAsync();
            Validator = new PAQuotePageValidator();
            _navigation = navigation;
            PostCommand = new Command(Post);
        }
        private async Task InitializeDataAsync()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                    var vehicleMakeService = new VehicleMakeService();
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
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }
        public async void Post()
        {
            try
            {
                // Unlike the motor and travel flows, no connectivity check is made before the
                // request; a failure here reaches the catch block.
                UserDialogs.Instance.ShowLoading(Constants.Loading);
                var paQuoteService = new PaQuoteService();
                _paPremium.STATUS = "U";
                // Non-Clerical is tested first, so its converted value NONCLR cannot then match
                // the Clerical test; a value that is already a code passes through unchanged.
                if(_paPremium.WORK_NATURE == "Non-Clerical")
                {
                    _paPremium.WORK_NATURE = "NONCLR";
                }
                if(_paPremium.WORK_NATURE == "Clerical")
                {
                    _paPremium.WORK_NATURE = "CLR";
                }
                // Currency is always set to GHS here, replacing any selection from the Curren
                // list.
                _paPremium.CURRENCY = "GHS";
                // Other platforms leave PLATFORM unchanged.
                switch (Device.RuntimePlatform)
                {
                    case "Android":
                        _paPremium.PLATFORM = "Android";
                        break;
                    case "iOS":
                        _paPremium.PLATFORM = "iOS";
                        break;
                }
                // Cached after the field rewrites above, so the cache holds the coded work nature
                // and GHS currency.
                LocalCache.Instance.PAQuote = _paPremium;
                GrossPremium = await paQuoteService.Premium(_paPremium);
                if (GrossPremium.state)
                {
                    // Server ID kept on the cached quote for later steps.
                    LocalCache.Instance.PAQuote.QH_SYS_ID = GrossPremium.data.ID;
                    UserDialogs.Instance.HideLoading();
                    // Logged-in users get the extra "Pa" argument; others use the two-argument
                    // constructor.
                    if (LocalCache.Instance.LoginStatus)
                    {
                        await _navigation.PushPopupAsync(new Views.PaymentPages.PremiumDisplayPage(GrossPremium.data, _paPremium.SUM_INSURED, "Pa"));
                    }
                    else
                    {
                        await _navigation.PushPopupAsync(new Views.PaymentPages.PremiumDisplayPage(GrossPremium.data, _paPremium.SUM_INSURED));
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
                }
            }
            catch (Exception exception)
            {
                // Any exception, including a failed request, shows the premium generation error.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
            }
        }
    }
}
