/*
 * Shows a quoted premium and sum insured in a popup and lets the user continue or cancel. Both
 * buttons record the choice in LocalCache.ContinueUnderwriting and then close the popup.
 * Continuing also replaces the app's main page with a platform-specific dashboard or sign-in
 * landing page.
 */
using MiroVio.ViewModels;
using MiroVio.Views.Menus;
using MiroVio.Views.iOSPages;
using MiroVio.Views;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

namespace MiroVio.Views.PaymentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPremiumDisplayPage: Rg.Plugins.Popup.Pages.PopupPage
    {
        private string _page;

        public string Page  {
            get => _page;
            set
            {
                _page = value;
                // Passing null raises PropertyChanged for every property, not only Page.
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Only siCurr supplies a currency, so the payable and sum-insured labels always show the
        /// same one. A null page sends confirmation to sign-in.
        /// </summary>
        public TravelPremiumDisplayPage (string premium, string si, string siCurr, string page = null)
		{
			InitializeComponent ();
			Utilities.Instance.iOSUIChange(true, new List<Frame>() { PremiumFrame, SiFrame });
			Payable.Text = premium;
			PayableCurr.Text = siCurr;
			SiCurr.Text = siCurr;
			Si.Text = si;
            Page = page;
            Utilities.Instance.iOSUIChange(true, new List<Frame>() { MainFrame });
        }

		void CancelBtn_OnClicked(object sender, EventArgs e)
		{
            LocalCache.Instance.ContinueUnderwriting = false;
            Navigation.PopPopupAsync(animate: true);
        }

        async void Button_OnClicked(object sender, EventArgs e)
        {
            // Both conditions are needed; a logged-in user with Page null still lands on "Signin".
            if (LocalCache.Instance.LoginStatus == true && Page != null)
            {
                LocalCache.Instance.ContinueUnderwriting = true;
                await Navigation.PopPopupAsync(animate: true);
                // On platforms other than Android and iOS only the popup closes.
                switch (Device.RuntimePlatform)
                {
                    case "Android": Application.Current.MainPage = new DashboardPageMenuMaster(Page);
                        return;
                    case "iOS": Application.Current.MainPage = new NavigationPage(new iOSDashboardPage(Page));
                        return;
                }
                return;
            }

            LocalCache.Instance.ContinueUnderwriting = true;
            await Navigation.PopPopupAsync(animate: true);
            switch (Device.RuntimePlatform)
			{
				case "Android": Application.Current.MainPage = new LandingPageMenuMaster("Signin");
					return;
				case "iOS": Application.Current.MainPage = new NavigationPage(new iOSLandingPage("Signin"));
					return;
			}
		}
	}
}
