/*
 * Serves as the landing screen: a carousel, sign-in and sign-up buttons, product tiles that open
 * popups, and deep-link navigation chosen by a string key. The constructor sets the view model and
 * carousel template, then pushes the page for any key it was given. While the page is visible, it
 * listens for push notifications through MessagingCenter and shows them as popups, handling them
 * differently per platform.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Push;
using MiroVio.Models.Entities;
using MiroVio.Services;
using MiroVio.ViewModels;
using MiroVio.Views.ProductPages;
using MiroVio.Views.QuotePages;
using MiroVio.Views.ToolbarPages;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.iOSPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class iOSLandingPage : ContentPage
    {
        /// <summary>
        /// A null key leaves the user on the landing screen; any other key is passed to Navigate.
        /// </summary>
        public iOSLandingPage(string page = null)
        {
            InitializeComponent();
            BindingContext = new CarouselViewModel(Navigation);
            // Carousel exists only after InitializeComponent has run, so the template has to be
            // set after that call.
            Carousel.ItemTemplate = CreateCarouselItemTemplate();
            if (page != null)
            {
                // Navigate is async void, so the constructor returns without waiting for the push
                // to finish.
                Navigate(page);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is registered against this page under Constants.Notification, with a
            // sender of any type.
            MessagingCenter.Subscribe<object, PushNotificationReceivedEventArgs>(this, Constants.Notification, OnNotificationReceived);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing the subscription here stops notifications from being handled while another
            // page covers this one. It also stops each return to this page from adding a second
            // callback.
            MessagingCenter.Unsubscribe<object, PushNotificationReceivedEventArgs>(this, Constants.Notification);
        }

        private void BtnSignIn_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SigninPage());
        }

        private void BtnSignUp_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SignupPage());
        }

        /// <summary>
        /// The product tiles open Rg.Plugins popups over the page instead of pushing onto the
        /// navigation stack.
        /// </summary>
        private async void Motor_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new MotorPage());
        }

        private async void Travel_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new TravelPage());
        }

        private async void Personal_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new PersonalAccidentPage());
        }

        private async void Home_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new HomeOwnersPage());
        }

        /// <summary>
        /// Keys are case-sensitive. A null or unknown key matches no case and does nothing. For
        /// example, "Pa" opens PAQuotePage, while "Signin" and "Vehicle" both open SigninPage with
        /// different toasts.
        /// </summary>
        public async void Navigate(string page)
        {
            try
            {
                switch (page)
                {
                    case "Motor":
                        await Navigation.PushAsync(new MotorQuotePage());
                        break;

                    case "Travel":
                        await Navigation.PushAsync(new TravelQuotePage());
                        break;

                    case "Home":
                        await Navigation.PushAsync(new HomeQuotePage());
                        break;

                    case "Pa":
                        await Navigation.PushAsync(new PAQuotePage());
                        break;

                    case "Signin":
                        await Navigation.PushAsync(new SigninPage());
                        // The toast appears only after the sign-in page has been pushed and stays
                        // for three seconds.
                        UserDialogs.Instance.Toast("Please login to continue your purchase", TimeSpan.FromSeconds(3));
                        break;

                    case "Vehicle":
                        await Navigation.PushAsync(new SigninPage());
                        UserDialogs.Instance.Toast("Please login to continue your request", TimeSpan.FromSeconds(3));
                        break;

                    case "Claims":
                        await Navigation.PushAsync(new ClaimsPage());
                        break;

                    case "Renewal":
                        await Navigation.PushAsync(new RenewPage());
                        break;

                    case "Faqs":
                        await Navigation.PushAsync(new FAQsPage());
                        break;

                    case "Feedback":
                        await Navigation.PushAsync(new FeedbackPage());
                        break;
                    case "OtherProducts":
                        await Navigation.PushAsync(new OtherProductsPage());
                        break;
                }
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown, but because Navigate is async void, no
                // caller can catch it.
                Console.WriteLine(e);
                throw;
            }
        }

        private async void More_OnClicked(object sender, System.EventArgs e)
        {
            await Navigation.PushPopupAsync(new iOSLandingMoreMenuPage());
        }

        private async void OnNotificationReceived(object sender, PushNotificationReceivedEventArgs notification)
        {
            switch (Device.RuntimePlatform)
            {
                // This guarded case must stay above the plain "Android" case. Otherwise every
                // Android notification would take the simpler path.
                case "Android" when notification.Title == null:
                    {
                        UserDialogs.Instance.ShowLoading();
                        // The notification is fetched by the "id" entry in CustomData, so the
                        // payload has to carry that key.
                        var response = await NotificationService.Instance.GetNotification(notification.CustomData["id"]);
                        if (response.state)
                        {
                            // The loading indicator is hidden on both branches. The popup opens
                            // only when the response reports success.
                            UserDialogs.Instance.HideLoading();
                            await Navigation.PushPopupAsync(new NotificationPage(response.data));
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                        }

                        break;
                    }
                case "Android":
                    // After a 1500 ms wait, the popup is built straight from the received event
                    // args. Platforms other than Android and iOS get no popup.
                    await Task.Delay(1500);
                    await Navigation.PushPopupAsync(new NotificationPage(notification));
                    break;
                case "iOS":
                    await Task.Delay(1500);
                    await Navigation.PushPopupAsync(new NotificationPage(notification));
                    break;
            }
        }
    }
}
