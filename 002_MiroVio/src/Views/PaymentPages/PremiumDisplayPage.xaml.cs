/*
 * Shows a motor premium quote in a popup and lets the user cancel or continue. The constructor
 * fills the labels from the quote, the sum insured and an optional currency. Cancel clears
 * LocalCache.ContinueUnderwriting and closes the popup. Continue sets that flag, closes the popup
 * and replaces the app's main page, depending on the login status and whether Page was given.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MiroVio.Models.ApiModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace MiroVio.Views.PaymentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PremiumDisplayPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private string _page;

        public string Page
        {
            get => _page;
            set
            {
                _page = value;
                // Passing null raises PropertyChanged for every property of the page, not only
                // this one.
                OnPropertyChanged(null);
            }
        }

        private MotorPremiumReturnJson _json = new MotorPremiumReturnJson();

        public MotorPremiumReturnJson Json
        {
            get => _json;
            set
            {
                _json = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Page is the dashboard target used when a logged-in user continues; currency falls back
        /// to GHS when null.
        /// </summary>
        public PremiumDisplayPage(MotorPremiumReturnJson json, decimal si, string page = null, string currency = null)
        {
            InitializeComponent();

            Utilities.Instance.iOSUIChange(true, new List<Frame>()
            {
                PremiumFrame, DiscountFrame, PayableFrame, SiFrame, MainFrame
            }, null);

            // The "N" format adds group separators and two decimals in the current culture, so
            // 1234.5 shows as "1,234.50" under en-US.
            Premium.Text = json.ActualPrem.Value.ToString("N");
            Discount.Text = json.DiscountAmount.Value.ToString("N");
            Payable.Text = json.NetPremFC.Value.ToString("N");
            Si.Text = si.ToString("N");

            Page = page;
            PremiumCurrencyLabel.Text = currency??"GHS";
            SiCurrencyLabel.Text = currency??"GHS";
        }

        private void CancelBtn_OnClicked(object sender, EventArgs e)
        {
            // Cancelling clears the flag, so whatever reads ContinueUnderwriting sees that the
            // quote was declined.
            LocalCache.Instance.ContinueUnderwriting = false;
            Navigation.PopPopupAsync();
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
                // A logged-in user with a target page goes to the dashboard, which receives that
                // page.
                if (LocalCache.Instance.LoginStatus && Page != null)
                {
                    LocalCache.Instance.ContinueUnderwriting = true;
                    // The popup is closed before MainPage is replaced.
                    await Navigation.PopPopupAsync();
                    
                    // On platforms other than Android and iOS, only the popup closes and the main
                    // page stays.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            Application.Current.MainPage = new Menus.DashboardPageMenuMaster(Page);
                            break;
                        case Device.iOS:
                            Application.Current.MainPage = new NavigationPage(new iOSPages.iOSDashboardPage(Page));
                            break;
                    }
                    return;
                }
                
                // A logged-out user without a target page is sent to the landing page at sign-in.
                // Other combinations leave the flag unchanged and the popup open.
                if (!LocalCache.Instance.LoginStatus && Page == null)
                {
                    LocalCache.Instance.ContinueUnderwriting = true;
                    await Navigation.PopPopupAsync();
                    
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            Application.Current.MainPage = new Menus.LandingPageMenuMaster("Signin");
                            break;
                        case Device.iOS:
                            Application.Current.MainPage = new NavigationPage(new iOSPages.iOSLandingPage("Signin"));
                            break;
                    }
                }
        }
    }
}
