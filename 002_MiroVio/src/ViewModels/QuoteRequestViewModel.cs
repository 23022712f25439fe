/*
 * Drives a quote-request form. ExecuteCommand checks the bound INS_QT_REQUEST with
 * QuoteRequestValidator and either shows each error as a toast or calls Post. Post stamps the
 * request with the current UTC time, status "U" and the Product value, sends it through
 * QuoteRequestService, and reports the result in a popup.
 */
using FluentValidation.Results;
using MiroVio.Enums;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using MiroVio.Views.QuotePages;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class QuoteRequestViewModel : BaseViewModel
    {
        private bool isBusy;
        private Command quoteRequestCommand;
        private readonly QuoteRequestValidator _validator;

        /// <summary>
        /// Derived from IsBusy; the IsBusy setter raises change notices for both names so bindings
        /// on either stay current.
        /// </summary>
        public bool NotIsBusy => !IsBusy;

        private INS_QT_REQUEST requestQuote = new INS_QT_REQUEST();

        public INS_QT_REQUEST RequestQuote
        {
            get { return requestQuote; }
            set { requestQuote = value; OnPropertyChanged("RequestQuote"); }
        }

        /// <summary>
        /// Copied into PROD_NAME only when Post runs, so it must be set before the command fires.
        /// </summary>
        private string _product; 
        public string Product
        {
            get { return _product; }
            set { _product = value; OnPropertyChanged("Product"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; OnPropertyChanged("IsBusy"); OnPropertyChanged("NotIsBusy"); }
        }
        public QuoteRequestViewModel(INavigation navigation)
        {
            _validator = new QuoteRequestValidator();
            _navigation = navigation;
        }

        public async void GoBack()
        {
            await _navigation.PopAsync();
        }

        public Command QuoteRequestCommand
        {
            get
            {
                // Built once on first access and reused on later reads.
                return quoteRequestCommand ?? (quoteRequestCommand = new Command(async () => await ExecuteCommand()));
            }
        }
        protected async Task ExecuteCommand()
        {
            // Post is async void, so a valid request starts sending and this method returns
            // without waiting for the reply.
            ValidationResult results = _validator.Validate(requestQuote);
            if (results.IsValid)
            {
                this.Post();
            }
            else
            {

                // One toast per error, each followed by a one-second pause; for example three
                // errors take about three seconds to show.
                foreach (var item in results.Errors)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Toast(item.ErrorMessage);
                    await Task.Delay(1000);
                }
            }
        }
        public async void Post()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Please wait...");
                    QuoteRequestService quoteRequestService = new QuoteRequestService();
                    // These three fields are overwritten on every send, whatever the form set them
                    // to.
                    requestQuote.REQ_DATE = DateTime.UtcNow;
                    requestQuote.REQ_STATUS = "U";
                    requestQuote.PROD_NAME = _product;
                    
                    var response = await quoteRequestService.Send(requestQuote);
                    // On success the popup shows the server's own message; on failure a general
                    // error text from SystemExceptionMessages is shown instead.
                    if (response.state == true)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, response.message));
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                    }
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                }
            }
            catch (Exception ex)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }
    }
}
