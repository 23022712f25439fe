/*
 * Shows a popup summarising a finished payment, with policy number, holder, maturity date, premium
 * and type passed in as strings. When the user taps finish, it clears the quote and payment data
 * held in LocalCache, closes the popup and makes the platform's dashboard the new main page, which
 * drops the earlier page stack.
 */
using System;
using System.Collections.Generic;
using MiroVio.Views.Menus;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.PaymentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentSummaryPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PaymentSummaryPage()
        {
            InitializeComponent();
            Utilities.Instance.iOSUIChange(true, new List<Frame> { MainFrame, OkFrame });
        }
        
        /// <summary>
        /// The five strings go onto the labels exactly as given, so callers must format dates and
        /// amounts first.
        /// </summary>
        public PaymentSummaryPage(string polNo,string  polHolder,string matDate,string premium,string polType)
        {
            InitializeComponent();
            Utilities.Instance.iOSUIChange(true, new List<Frame> { MainFrame, OkFrame });


            PolicyNumber.Text = polNo;
            MatDate.Text = matDate;
            Premium.Text = premium;
            PolicyHolder.Text = polHolder;
            PolicyType.Text = polType;
        }

      

        private async void BtnFinish_OnClicked(object sender, EventArgs e)
        {
            try
            {
                
                // These shared cache values are reset so the next quote or payment flow starts
                // with no leftover policy, quote or extra premium.
                LocalCache.Instance.Policies = null;
                LocalCache.Instance.EXTRA_PREM = 0;
                LocalCache.Instance.MotorQuote = null;
                LocalCache.Instance.TravelQuote = null;
                LocalCache.Instance.PAQuote = null;
                LocalCache.Instance.HomeQuote = null;
                LocalCache.Instance.PolicyType = "";
                LocalCache.Instance.ContinueUnderwriting = false;
                LocalCache.Instance.TravelPamentPageData = null;
                LocalCache.Instance.PaymmentPageData = null;
                // The popup is closed before the main page is replaced.
                await Navigation.PopPopupAsync();

                // Only Android and iOS get a new main page; on any other platform the popup closes
                // and the current page stays.
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        Application.Current.MainPage = new DashboardPageMenuMaster();
                        break;
                    case Device.iOS:
                        Application.Current.MainPage = new NavigationPage(new MiroVio.Views.iOSPages.iOSDashboardPage());
                        break;
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning false leaves the back press unhandled, so the default back behaviour
                // applies.
                return false;
            }
            catch (Exception ex)
            {
                return false;
            } }
        
    }
}
