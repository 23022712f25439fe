/*
 * Shows the dashboard with three bottom tabs (policies, claims, products), sends the user to buy,
 * quote or payment pages by name, and shows incoming push notifications as popups. The constructor
 * draws the policies tab as selected and asks Utilities to check for an update using this page's
 * Navigation. OnAppearing subscribes to notification messages and OnDisappearing unsubscribes, so
 * popups only come up while this page is on screen. Navigate reads saved quotes and payment data
 * from LocalCache to choose which page to open.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Push;
using MiroVio.Models.Entities;
using MiroVio.Services;
using MiroVio.Views.Menus;
using MiroVio.Views.QuotePages;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.Menus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        public DashboardPage()
        {
            InitializeComponent();
            // Starts with the Policies tab in its selected look, the same look
            // PoliciesTab_OnTapped gives together with tab index 0.
            PoliciesImage.Source = "binder_blue.png";
            PoliciesLabel.TextColor = Color.FromHex("#0b1e60");
            Utilities.Instance.CheckForUpdate(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription key and type arguments must match the Unsubscribe call below, or
            // the handler stays registered after the page is hidden.
            MessagingCenter.Subscribe<object, PushNotificationReceivedEventArgs>(this,
                Constants.Notification, OnNotificationReceived);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Without this, a hidden dashboard would still get messages and push notification
            // popups on top of whatever page is showing.
            MessagingCenter.Unsubscribe<object, PushNotificationReceivedEventArgs>(this,
                Constants.Notification);
        }

        /// <summary>
        /// The page name must match a case exactly, including case. An unknown name or a missing
        /// payment cache opens nothing. Because the method is async void, callers cannot await it,
        /// and the rethrown exception is not returned to them.
        /// </summary>
        public async void Navigate(string page)
        {
            try
            {
                switch (page)
                {
                    case "Motor":
                        // A saved quote is resumed only when ContinueUnderwriting is also true.
                        // For example, if MotorQuote is set but ContinueUnderwriting is false, an
                        // empty BuyMotorPage opens and the saved quote is ignored. The Travel,
                        // Home and Pa cases follow the same rule.
                        if (LocalCache.Instance.MotorQuote != null && LocalCache.Instance.ContinueUnderwriting)
                            await Navigation.PushAsync(new BuyPages.BuyMotorPage(LocalCache.Instance.MotorQuote));
                        else
                            await Navigation.PushAsync(new BuyPages.BuyMotorPage());
                        break;
                    case "MotorQuote":
                        await Navigation.PushAsync(new MotorQuotePage());
                        break;
                    case "Travel":
                        if (LocalCache.Instance.TravelQuote != null && LocalCache.Instance.ContinueUnderwriting)
                            await Navigation.PushAsync(new BuyPages.BuyTravelPage(LocalCache.Instance.TravelQuote));
                        else
                            await Navigation.PushAsync(new BuyPages.BuyTravelPage());
                        break;
                    case "TravelQuote":
                        await Navigation.PushAsync(new TravelQuotePage());
                        break;
                    case "Home":
                        if (LocalCache.Instance.HomeQuote != null && LocalCache.Instance.ContinueUnderwriting)
                            await Navigation.PushAsync(new BuyPages.BuyHomeOwnersPage(LocalCache.Instance.HomeQuote));
                        else
                            await Navigation.PushAsync(new BuyPages.BuyHomeOwnersPage());
                        break;
                    case "HomeQuote":
                        await Navigation.PushAsync(new HomeQuotePage());
                        break;
                    case "Pa":
                        if (LocalCache.Instance.PAQuote != null && LocalCache.Instance.ContinueUnderwriting)
                            await Navigation.PushAsync(new BuyPages.BuyPersonalAccidentPage(LocalCache.Instance.PAQuote));
                        else
                            await Navigation.PushAsync(new BuyPages.BuyPersonalAccidentPage());
                        break;
                    case "PaQuote":
                        await Navigation.PushAsync(new PAQuotePage());
                        break;
                    case "Payment":
                        // Both payment cases open the same PaymentPage type and differ only in
                        // which cached data they pass. With null data the case does nothing.
                        if (LocalCache.Instance.PaymmentPageData != null)
                            await Navigation.PushAsync(new PaymentPages.PaymentPage(LocalCache.Instance.PaymmentPageData));
                        break;
                    case "TravelPayment":
                        if (LocalCache.Instance.TravelPamentPageData != null)
                            await Navigation.PushAsync(new PaymentPages.PaymentPage(LocalCache.Instance.TravelPamentPageData));
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // A bare throw rethrows the exception and keeps its original stack trace after it
                // is logged.
                throw;
            }
        }

        /// <summary>
        /// Each tab handler colours its own label and icon blue, sets the matching SfTabView index
        /// (0, 1 or 2), and turns the other two tabs grey. Any new tab has to be reset in every
        /// handler.
        /// </summary>
        private void PoliciesTab_OnTapped(object sender, EventArgs e)
        {
            PoliciesLabel.TextColor = Color.FromHex("#0b1e60");
            PoliciesImage.Source = "binder_blue.png";
            SfTabView.SelectedIndex = 0;
            
            ClaimsLabel.TextColor = Color.FromHex("#333333");
            ClaimsImage.Source = "claims.png";

            ProductsLabel.TextColor = Color.FromHex("#333333");
            ProductsImage.Source = "cart.png";
        }
        private void ClaimsTab_OnTapped(object sender, EventArgs e)
        {
            ClaimsLabel.TextColor = Color.FromHex("#0b1e60");
            ClaimsImage.Source = "claims_blue.png";
            SfTabView.SelectedIndex = 1;
            
            PoliciesLabel.TextColor = Color.FromHex("#333333");
            PoliciesImage.Source = "binder.png";

            ProductsLabel.TextColor = Color.FromHex("#333333");
            ProductsImage.Source = "cart.png";
        }

        private void Products_OnTapped(object sender, EventArgs e)
        {
            ProductsLabel.TextColor = Color.FromHex("#0b1e60");
            ProductsImage.Source = "cart_blue.png";
            SfTabView.SelectedIndex = 2;
            
            PoliciesLabel.TextColor = Color.FromHex("#333333");
            PoliciesImage.Source = "binder.png";
            
            ClaimsLabel.TextColor = Color.FromHex("#333333");
            ClaimsImage.Source = "claims.png";
        }

        private async void OnNotificationReceived(object sender, PushNotificationReceivedEventArgs notification)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    // On Android, a notification with no title is treated as holding only an id in
                    // CustomData. The full notification is fetched from NotificationService by
                    // that id, and the loading dialog covers the wait.
                    if (notification.Title == null)
                    {
                        UserDialogs.Instance.ShowLoading();
                        NotificationResponse response = await NotificationService.Instance.GetNotification(notification.CustomData["id"]);
                        UserDialogs.Instance.HideLoading();
                        // The popup appears only when the service reports success. Otherwise the
                        // notification is dropped without any message.
                        if (response.state)
                        {
                            await Navigation.PushPopupAsync(new NotificationPage(response.data));
                        }
                    }
                    else
                    {
                        // Titled Android notifications and all iOS ones are shown directly, after
                        // a 1500 ms delay. Platforms other than Android and iOS show nothing.
                        await Task.Delay(1500);
                        await Navigation.PushPopupAsync(new NotificationPage(notification));
                    }
                    break;
                case Device.iOS:
                    await Task.Delay(1500);
                    await Navigation.PushPopupAsync(new NotificationPage(notification));
                    break;
            }
        } 
    }
}
