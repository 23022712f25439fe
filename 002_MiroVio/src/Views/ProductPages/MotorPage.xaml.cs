/*
 * Product detail popup for motor cover. When logged in it shows the quote and buy buttons;
 * otherwise it shows a single get-quote button. Each button first closes this popup and then
 * replaces the app's main page, using an Android menu page or an iOS navigation page with the key
 * for that choice. On any other platform the switches match nothing, so the popup just closes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

namespace MiroVio.Views.ProductPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public MotorPage()
        {
            InitializeComponent();
            
            // GetQuote and ButtonsGrid are shown in opposite states, so exactly one of them is
            // visible.
            if (LocalCache.Instance.LoginStatus)
            {
                GetQuote.IsVisible = false;
                ButtonsGrid.IsVisible = true;
            }
            else
            {
                GetQuote.IsVisible = true;
                ButtonsGrid.IsVisible = false;
            }

            Utilities.Instance.iOSUIChange(
                true,
                new List<Frame> { TopFrame, BottomFrame, MainFrame, CoversCard, OverviewCard, ImageFrame},
                null);
        }

        /// <summary>
        /// The logged-out path goes to the landing page with "Motor", unlike the logged-in buttons,
        /// which go to the dashboard.
        /// </summary>
        async void GetQuote_Clicked(object sender, EventArgs e)
        {
            // The popup is closed before MainPage is replaced, because replacing the root page
            // first would leave the popup stacked above the new page.
            await Navigation.PopPopupAsync(true);
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    App.Current.MainPage = new Menus.LandingPageMenuMaster("Motor");
                    break;
                case "iOS":
                    App.Current.MainPage = new NavigationPage(new iOSPages.iOSLandingPage("Motor"));
                    break;
            }
        }

        async void Close_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync(true);
        }
        
        /// <summary>
        /// Dashboard key "MotorQuote" selects the quote flow; BuyButton uses "Motor" for purchase.
        /// </summary>
        async void QuoteButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync(true);
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    App.Current.MainPage = new Menus.DashboardPageMenuMaster("MotorQuote");
                    break;
                case "iOS":
                    App.Current.MainPage = new NavigationPage(new iOSPages.iOSDashboardPage("MotorQuote"));
                    break;
            }
        }
        
        /// <summary>
        /// Same platform switch as the other buttons, with the key "Motor".
        /// </summary>
        async void BuyButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync(true);
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    App.Current.MainPage = new Menus.DashboardPageMenuMaster("Motor");
                    break;
                case "iOS":
                    App.Current.MainPage = new NavigationPage(new iOSPages.iOSDashboardPage("Motor"));
                    break;
            }
        }
    }
}
