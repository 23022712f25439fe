/*
 * Looks up an existing motor policy by vehicle registration number and opens a form prefilled with
 * its details. ExecuteRenewCommand rejects an empty number with a toast and otherwise starts
 * RenewTask. RenewTask posts the number to RenewService and, when the reply has state true and
 * data, pushes BuyMotorPage for a logged-in user or MotorQuotePage otherwise, followed by a
 * success popup. Other outcomes end in an error popup.
 */
using Acr.UserDialogs;
using MiroVio.Enums;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Models.ProductModels;
using MiroVio.Services;
using MiroVio.Views;
using MiroVio.Views.BuyPages;
using MiroVio.Views.QuotePages;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class RenewViewModel : BaseViewModel
    {
        private MotorPremium _motorPremium;

        public MotorPremium MotorPremium
        {
            get { return _motorPremium; }
            set { _motorPremium = value; OnPropertyChanged("MotorPremium"); }
        }


        private Command _renewCommand;

        private RenewResponse<RenewMotorPremium> _renewPolicy;

        private string _regNumber;

        public string RegNumber
        {
            get { return _regNumber; }
            set { _regNumber = value;  OnPropertyChanged("RegNumber");  }
        }

        public RenewResponse<RenewMotorPremium> RenewPolicy
        {
            get { return _renewPolicy; }
            set { _renewPolicy = value; OnPropertyChanged("RenewPolicy"); }
        }

        public Command RenewCommand
        {
            get
            {
                // The lambda is synchronous; because RenewTask is async void, the command returns
                // as soon as RenewTask reaches its first await.
                return _renewCommand ?? (_renewCommand = new Command(() => ExecuteRenewCommand()));
            }
        }

        public void ExecuteRenewCommand()
        {
            try
            {
                // Null and empty strings are rejected; a number made only of spaces still passes
                // and is sent.
                if (!string.IsNullOrEmpty(_regNumber))
                {
                    RenewTask();
                }
                else
                {
                    UserDialogs.Instance.Toast("Please enter your Vehicle Registration number");
                }
            }
            catch (Exception ex)
            {
                var exep = ex.Message;
            }
        }

        public RenewViewModel(INavigation navigation)
        {
            this._navigation = navigation;
        }

        public async void RenewTask()
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Please wait...");
                RenewService renewServ = new RenewService();
                RenewPolicy = await renewServ.Post(_regNumber);
                // There are two failure levels: state false gives the generic error, while state
                // true with null data means no policy matched the number.
                if (RenewPolicy.state == true)
                {
                    if(RenewPolicy.data != null)
                    {
                        UserDialogs.Instance.HideLoading();
                        // The login flag decides which form gets the fetched policy: the purchase
                        // page when signed in, the quote page when not.
                        if (LocalCache.Instance.LoginStatus)
                        {
                            // The page is pushed before the popup, so the popup shows on top of
                            // the new form.
                            await _navigation.PushAsync(new BuyMotorPage(RenewPolicy.data));
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, "Your policy details were fetched successfully. Please complete the form to continue the process."));
                        }
                        else
                        {
                            await _navigation.PushAsync(new MotorQuotePage(RenewPolicy.data));
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, "Your policy details were fetched successfully. Please complete the form to continue the process."));
                        }

                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "No policy was found for the registration number provided."));
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "There seems to be a problem. Please try again ."));
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "There seems to be a problem. Please try again ."));
            }
        }
    }
}
