/*
 * An iOS dashboard page with four tappable tab headers. Each header selects a page of an SfTabView
 * and restyles all four headers so that only the chosen one is highlighted. On construction it can
 * route to a page named by a string key. For each quote kept in the shared LocalCache.Instance
 * while ContinueUnderwriting is set, it asks the user whether to resume that purchase. While the
 * page is visible it listens through MessagingCenter for push notifications and shows each one as
 * a popup.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Push;
using MiroVio.Services;
using MiroVio.Views.BuyPages;
using MiroVio.Views.TabPages;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.iOSPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class iOSDashboardPage : ContentPage
    {
        public iOSDashboardPage(string page = null)
        {
            InitializeComponent();
            // The page starts on tab index 0, so the Policies header gets the highlighted colour
            // and icon before any tap happens.
            PoliciesImage.Source = "binder_blue.png";
            PoliciesLabel.TextColor = Color.FromHex("#0b1e60");
            if (page != null)
            {
                // Navigate is async void and is not awaited, so the constructor continues straight
                // on to the resume prompts below while the push may still be running.
                Navigate(page);
            }
            // These four checks are independent, and each prompt method is async void. If several
            // quotes are cached while ContinueUnderwriting is true, several confirmation dialogs
            // are requested in a row.
            if (LocalCache.Instance.ContinueUnderwriting && LocalCache.Instance.MotorQuote != null)
            {
                NavigateToMotorPage();
            }
            if (LocalCache.Instance.ContinueUnderwriting && LocalCache.Instance.TravelQuote != null)
            {
                NavigateToTravelPage();
            }
            if (LocalCache.Instance.ContinueUnderwriting && LocalCache.Instance.PAQuote != null)
            {
                NavigateToPAPage();
            }
            if (LocalCache.Instance.ContinueUnderwriting && LocalCache.Instance.HomeQuote != null)
            {
                NavigateToHomeOwnersPage();
            }

            // This runs after the routing and prompts are started, whatever their outcome, because
            // none of them is awaited.
            Utilities.Instance.CheckForUpdate(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is registered only while the page is showing. Paired with the
            // unsubscribe in OnDisappearing, notifications reach this page only when it is
            // visible.
            MessagingCenter.Subscribe<object, PushNotificationReceivedEventArgs>(this, Constants.Notification,
                OnNotificationReceived);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This removes the subscription made in OnAppearing, so the next appearance registers
            // a new one.
            MessagingCenter.Unsubscribe<object, PushNotificationReceivedEventArgs>(this, Constants.Notification);
        }

        /// <summary>
        /// The four tap handlers share one pattern. The tapped header gets colour #0b1e60 and its
        /// "_blue" icon, the others get #333333 and their plain icon, and SfTabView.SelectedIndex
        /// is set: Policies 0, Claims 1, Products 2, More 3.
        /// </summary>
        private void PoliciesTab_OnTapped(object sender, EventArgs e)
        {
            PoliciesLabel.TextColor = Color.FromHex("#0b1e60");
            PoliciesImage.Source = "binder_blue.png";
            // Changing SelectedIndex here is what switches the visible tab content; the colour and
            // image lines only restyle the headers.
            SfTabView.SelectedIndex = 0;

            ClaimsLabel.TextColor = Color.FromHex("#333333");
            ClaimsImage.Source = "claims.png";
            ProductsLabel.TextColor = Color.FromHex("#333333");
            ProductsImage.Source = "cart.png";
            MoreLabel.TextColor = Color.FromHex("#333333");
            MoreImage.Source = "more.png";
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
            MoreLabel.TextColor = Color.FromHex("#333333");
            MoreImage.Source = "more.png";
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
            MoreLabel.TextColor = Color.FromHex("#333333");
            MoreImage.Source = "more.png";
        }

        private void More_OnTapped(object sender, EventArgs e)
        {
            MoreLabel.TextColor = Color.FromHex("#0b1e60");
            MoreImage.Source = "more_blue.png";
            SfTabView.SelectedIndex = 3;

            ProductsLabel.TextColor = Color.FromHex("#333333");
            ProductsImage.Source = "cart.png";
            PoliciesLabel.TextColor = Color.FromHex("#333333");
            PoliciesImage.Source = "binder.png";
            ClaimsLabel.TextColor = Color.FromHex("#333333");
            ClaimsImage.Source = "claims.png";
        }

        /// <summary>
        /// The page key picks a page to push onto the navigation stack. A key that no case matches
        /// pushes nothing, and so does "Travel". Because this is async void, an exception rethrown
        /// by the catch block is not returned to the caller.
        /// </summary>
        public async void Navigate(string page)
        {
            try
            {
                switch (page)
                {
                    case "Motor":
                        // A cached quote is passed only while ContinueUnderwriting is true.
                        // Otherwise a blank BuyMotorPage starts a new purchase.
                        if (LocalCache.Instance.MotorQuote != null && LocalCache.Instance.ContinueUnderwriting)
                        {
                            await Navigation.PushAsync(new BuyMotorPage(LocalCache.Instance.MotorQuote));
                        }
                        else
                        {
                            await Navigation.PushAsync(new BuyMotorPage());
                        }

                        break;
                    case "MotorQuote":
                        await Navigation.PushAsync(new QuotePages.MotorQuotePage());
                        break;
                    case "Travel":
                        break;
                    case "TravelQuote":
                        await Navigation.PushAsync(new QuotePages.TravelQuotePage());
                        break;
                    case "Home":
                        await Navigation.PushAsync(new BuyHomeOwnersPage());
                        break;
                    case "HomeQuote":
                        await Navigation.PushAsync(new QuotePages.HomeQuotePage());
                        break;
                    case "Pa":
                        await Navigation.PushAsync(new BuyPersonalAccidentPage());
                        break;
                    case "PaQuote":
                        await Navigation.PushAsync(new QuotePages.PAQuotePage());
                        break;
                    case "Payment":
                        // Both payment keys push a PaymentPage only when their cached data is
                        // present. When it is null, the call does nothing.
                        if (LocalCache.Instance.PaymmentPageData != null)
                        {
                            await Navigation.PushAsync(new PaymentPages.PaymentPage(LocalCache.Instance.PaymmentPageData));
                        }
                        break;
                    case "TravelPayment":
                        if (LocalCache.Instance.TravelPamentPageData != null)
                        {
                            await Navigation.PushAsync(new PaymentPages.PaymentPage(LocalCache.Instance.TravelPamentPageData));
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Prompts the user to resume a motor purchase. On YES it calls Navigate("Motor").
        /// ContinueUnderwriting is not cleared first, so that call takes the branch that passes the
        /// cached MotorQuote.
        /// </summary>
        public async void NavigateToMotorPage()
        {
            try
            {
                var control = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(new Acr.UserDialogs.ConfirmConfig()
                {
                    Message = "Do you want to continue your Motor Policy purchase?",
                    OkText = "YES",
                    CancelText = "NO",
                    Title = "Motor Policy Purchase"
                });

                if (control)
                {
                    Navigate("Motor");
                }
            }
            catch (Exception e)
            {
                // Any exception from the dialog or the navigation call is caught and kept only in
                // a local, so the page stays open without showing an error.
                var error = e.Message;
            }
        }

        /// <summary>
        /// Unlike the motor prompt, this opens its page modally with PushModalAsync and has no
        /// try/catch.
        /// </summary>
        public async void NavigateToTravelPage()
        {

            var control = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(new Acr.UserDialogs.ConfirmConfig()
            {
                Message = "Do you want to continue your Travel Policy purchase?",
                OkText = "YES",
                CancelText = "NO",
                Title = "Travel Policy Purchase"
            });

            if (control)
            {
                // The flag is cleared before the push. Later checks of ContinueUnderwriting, such
                // as the Motor case in Navigate, therefore see false and take the path for a new
                // purchase.
                LocalCache.Instance.ContinueUnderwriting = false;
                await Navigation.PushModalAsync(new BuyTravelPage(LocalCache.Instance.TravelQuote));
            }
        }

        public async void NavigateToPAPage()
        {

            var control = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(new Acr.UserDialogs.ConfirmConfig()
            {
                Message = "Do you want to continue your Personal Accident policy purchase?",
                OkText = "YES",
                CancelText = "NO",
                Title = "PA Policy Purchase"
            });

            if (control)
            {
                // The same pattern as the travel prompt: clear ContinueUnderwriting, then open the
                // purchase page modally with the cached PAQuote.
                LocalCache.Instance.ContinueUnderwriting = false;
                await Navigation.PushModalAsync(new BuyPersonalAccidentPage(LocalCache.Instance.PAQuote));
            }
        }

        public async void NavigateToHomeOwnersPage()
        {

            var control = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(new Acr.UserDialogs.ConfirmConfig()
            {
                Message = "Do you want to continue your Home owners policy purchase?",
                OkText = "YES",
                CancelText = "NO",
                Title = "Home owners Policy Purchase"
            });

            if (control)
            {
                // The same pattern again, with the cached HomeQuote passed to BuyHomeOwnersPage.
                LocalCache.Instance.ContinueUnderwriting = false;
                await Navigation.PushModalAsync(new BuyHomeOwnersPage(LocalCache.Instance.HomeQuote));
            }
        }

        /// <summary>
        /// Handles the push-notification message subscribed in OnAppearing. Platforms other than
        /// Android and iOS match no case and show nothing.
        /// </summary>
        private async void OnNotificationReceived(object sender, PushNotificationReceivedEventArgs notification)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    // On Android, a notification with a null Title is fetched in full from
                    // NotificationService, using the "id" entry of its CustomData. A notification
                    // that has a Title is shown directly from the event arguments.
                    if (notification.Title == null)
                    {
                        // The loading indicator covers the service call. HideLoading sits after
                        // the await, so it runs only once GetNotification completes without
                        // throwing.
                        Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                        var notificationResponse =
                            await NotificationService.Instance.GetNotification(
                                notification.CustomData["id"]);
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        // The popup opens only when the response's state is true. Otherwise the
                        // notification is dropped without any message to the user.
                        if (notificationResponse.state)
                        {
                            await Navigation.PushPopupAsync(new NotificationPage(notificationResponse.data));
                        }
                    }
                    else
                    {
                        // Waits 1500 ms before the popup is pushed, as the iOS branch below also
                        // does.
                        await Task.Delay(1500);
                        await Navigation.PushPopupAsync(new NotificationPage(notification));
                    }

                    break;
                case Device.iOS:
                    // On iOS the notification is always shown from the event arguments after the
                    // same 1500 ms wait, whether or not it has a Title.
                    await Task.Delay(1500);
                    await Navigation.PushPopupAsync(new NotificationPage(notification));
                    break;
            }
        }
    }
}
