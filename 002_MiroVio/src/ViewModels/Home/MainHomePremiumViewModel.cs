/*
 * View model for a home insurance quote screen. Construction starts loading the home cover and
 * currency lists without waiting, so both lists fill in later and reach the view through change
 * notifications. The quote command validates the bound HomePremium and, if it passes, hands off to
 * Post. Post fills in derived fields, requests a premium, caches the quote with the returned ID
 * and shows the result in a popup. Both loading and posting check connectivity first and show a
 * no-internet popup when offline.
 */
using FluentValidation.Results;
using MiroVio.Enums;
using MiroVio.Models;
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
using System.Windows.Input;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class MainHomePremiumViewModel : BaseViewModel
    {
        /// <summary>
        /// Last premium response from the service; Post sets it and then reads its state and data.
        /// </summary>
        PostReturnJson<MotorPremiumReturnJson> _grossPremium;
        #region Properties
        bool _isBusy;
        bool _isInitializing;
        public bool IsInitializing
        {
            get
            {
                return _isInitializing;
            }
            set
            {
                _isInitializing = value;
                OnPropertyChanged("IsInitializing");
            }
        }
        IList<makelov> _curren = new List<makelov>();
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
        IList<makelov> _homeCovers = new List<makelov>();
        public IList<makelov> HomeCovers
        {
            get
            {
                return this._homeCovers;
            }
            set
            {
                this._homeCovers = value;
                OnPropertyChanged("HomeCovers");
            }
        }
        Command _homeQuoteCommand;
        public List<string> Covers { get; } = new List<string>
        {
            "1. Building",
            "2. Content",
            "3. Building and Content",
            "4. Building, Content, Public Liability and Rent",
            "5. Building, Content, Public Liabilty, Rent and Personal Accident",

        };
        public Command HomeQuoteCommand
        {
            // Created on first access and reused afterwards, so the view always binds to the same
            // command instance.
            get { return _homeQuoteCommand ?? (_homeQuoteCommand = new Command(async () => await ExecuteQuoteCommand())); }
        }
        /// <summary>
        /// Failures are shown one at a time: each message is a 3-second toast followed by a
        /// 1.5-second pause, so three errors take about 4.5 seconds to show. Post is async void and
        /// is not awaited, so this method returns before the request finishes.
        /// </summary>
        protected async Task ExecuteQuoteCommand()
        {
            ValidationResult results = Validator.Validate(_homePremium);
            if (results.IsValid)
            {
                Post();
            }
            else
            {
                foreach (var failure in results.Errors)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Toast(failure.ErrorMessage, TimeSpan.FromSeconds(3));
                    await Task.Delay(TimeSpan.FromSeconds(1.5));

                }
            }
        }
        HomePremium _homePremium = new HomePremium();
        public bool IsBusy
        {
            get { return _isBusy; }
            // NotIsBusy is derived from IsBusy, so it is notified here as well to keep bindings on
            // either property in step.
            set { _isBusy = value; OnPropertyChanged("IsBusy"); OnPropertyChanged("NotIsBusy"); }
        }
        public bool NotIsBusy => !IsBusy;
        public PostReturnJson<MotorPremiumReturnJson> GrossPremium
        {
            get { return _grossPremium; }
            set { _grossPremium = value; OnPropertyChanged("GrossPremium"); }
        }
        public HomePremium HomePremium
        {
            get { return _homePremium; }
            set
            {
                _homePremium = value;
                OnPropertyChanged("HomePremium");
            }
        }
        public ICommand PostCommand { get; set; }

        #endregion
        /// <summary>
        /// Validator is set after InitializeDataAsync starts. That call runs on its own and is not
        /// awaited, so the constructor does not wait for the lists to load.
        /// </summary>
        public MainHomePremiumViewModel( INavigation navigation)
        {
            _navigation = navigation;
            InitializeDataAsync();
            Validator = new HomeQuotePageValidator();
            PostCommand = new Command(Post);
        }
        /// <summary>
        /// Any exception hides the loading dialog, which may still be open, and shows a general
        /// error popup in place of the lists.
        /// </summary>
        private async Task InitializeDataAsync()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading(Constants.Loading);
                    VehicleMakeService vehicleMakeService = new VehicleMakeService();              
                    HomeCovers = await new HomeService().GetHomeLov();               
                    Curren = await vehicleMakeService.GetCurrenciesLov();
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                }
                else { await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet)); }
            }
            catch (Exception)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }
        /// <summary>
        /// Because this is async void, callers cannot see its exceptions. Every failure is
        /// therefore caught here and turned into an error popup.
        /// </summary>
        public async void Post()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    // The quote is cached before the request is sent. On success the returned ID
                    // is written back onto the cached quote.
                    LocalCache.Instance.HomeQuote = _homePremium;
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading(Constants.Loading);
                    var service = new HomeService();
                    _homePremium.STATUS = "U";
                    // The total sum insured is the sum of the five cover amounts. For example,
                    // building 100000 + content 20000 + rent, liability and accident at 0 gives
                    // 120000.
                    _homePremium.TOTAL_SI = _homePremium.BUILDING_SI + _homePremium.RENT_SI
                        + _homePremium.CONTENT_SI + _homePremium.PL_SI + _homePremium.PA_SI;
                    // Platforms other than Android and iOS leave PLATFORM at whatever value it
                    // already holds.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            _homePremium.PLATFORM = "Android";
                            break;
                        case Device.iOS:
                            _homePremium.PLATFORM = "iOS";
                            break;                      
                    }
                    GrossPremium = await service.Premium(_homePremium);
                   
                    // A false state means the service did not produce a premium, so the premium
                    // generation error is shown.
                    if (GrossPremium.state)
                    {
                        LocalCache.Instance.HomeQuote.QH_SYS_ID = GrossPremium.data.ID;
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        // Only logged-in users get the "Home" argument. Otherwise null is passed,
                        // while the premium data, total and currency are the same in both cases.
                        if (LocalCache.Instance.LoginStatus)
                            await _navigation.PushPopupAsync(new PremiumDisplayPage(GrossPremium.data, _homePremium.TOTAL_SI, "Home", _homePremium.CURRENCY_CODE));
                        else
                            await _navigation.PushPopupAsync(new PremiumDisplayPage(GrossPremium.data, _homePremium.TOTAL_SI, null, _homePremium.CURRENCY_CODE));
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Error,SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
                    }

                }
                else { await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet)); }
            }
            catch (Exception ex)
            {
                // Hides the loading dialog, since the exception may have been thrown after it was
                // shown.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
            } 
        }
    }
}
