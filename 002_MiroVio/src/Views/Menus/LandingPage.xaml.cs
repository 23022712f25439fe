/*
 * Landing screen that shows a carousel and sends taps to sign-in, sign-up, product popups, quote
 * pages and info pages. While it is on screen, it listens for push notification messages through
 * MessagingCenter and shows each one as a popup. Subscribing in OnAppearing and unsubscribing in
 * OnDisappearing ties that listening to the page's visibility. Navigate turns a string key into a
 * pushed page, and it is public so other code can call it.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Push;
using MiroVio.ViewModels;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.Menus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage: ContentPage
    {

        public LandingPage()
        {
            InitializeComponent();
            
            // The view model gets this page's Navigation, so it can push pages without a reference
            // to the page.
            BindingContext = new CarouselViewModel(Navigation);
            // The template is built from a method group, so each carousel item gets its own view
            // from LoadDataTemplate.
            Carousel.ItemTemplate = new DataTemplate(LoadDataTemplate);
            
            BtnSignIn.HorizontalTextAlignment = TextAlignment.Center;
            BtnSignUp.HorizontalTextAlignment = TextAlignment.Center;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // The subscription is keyed on this page and removed in OnDisappearing, so
            // notifications are handled only while the page is on screen.
            MessagingCenter.Subscribe<object, PushNotificationReceivedEventArgs>(this, Constants.Notification, OnNotificationReceived);
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<object, PushNotificationReceivedEventArgs>(this, Constants.Notification);
        }

        private void BtnSignIn_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new SigninPage());
            return;
        }

        private void BtnSignUp_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new SignupPage());
        }

        private async void Motor_Tapped(System.Object sender, System.EventArgs e)
        {
            // These popups go on the Rg.Plugins popup stack, not the regular navigation stack.
            await Navigation.PushPopupAsync(new ProductPages.MotorPage());
            
        }

        private async void Travel_Tapped(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushPopupAsync(new ProductPages.TravelPage());
     
        }

        private async void Personal_Tapped(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushPopupAsync(new ProductPages.PersonalAccidentPage());
     
        }

        private async void Home_Tapped(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushPopupAsync(new ProductPages.HomeOwnersPage());
     
        }
        /// <summary>
        /// Keys match exactly, so "motor" or an unknown key pushes nothing, and null is skipped
        /// before the switch.
        /// </summary>
        public async void Navigate(string page)
        {
            try
            {
                if (page != null)
                {
                    switch (page)
                    {
                        case "Motor":

                            await Navigation.PushAsync(new QuotePages.MotorQuotePage());
                            break;

                        case "Travel":

                            await Navigation.PushAsync(new QuotePages.TravelQuotePage());
                            break;

                        case "Home":
                            await Navigation.PushAsync(new QuotePages.HomeQuotePage());
                            break;

                        case "Pa":
                            await Navigation.PushAsync(new QuotePages.PAQuotePage());
                            break;

                        // The "Signin" and "Vehicle" keys both open the sign-in page; only the
                        // toast text differs.
                        case "Signin":
                            await Navigation.PushAsync(new SigninPage());
                            // The toast is raised after the push completes, so it appears over the
                            // sign-in page.
                            Acr.UserDialogs.UserDialogs.Instance.Toast("Please login to continue your purchase", 
                                TimeSpan.FromSeconds(3));
                            break;

                        case "Vehicle":
                            await Navigation.PushAsync(new SigninPage());
                            Acr.UserDialogs.UserDialogs.Instance.Toast("Please login to continue your request", 
                                TimeSpan.FromSeconds(3));
                            break;
                    }

                }
            }
            catch(Exception e)
            {
                // The exception is written to the console, then rethrown; because the method is
                // async void, it does not reach the caller.
                Console.WriteLine(e);
                throw;
            }
        }

        private async void OnNotificationReceived(object sender, PushNotificationReceivedEventArgs notification)
        {
            // Only iOS and Android have cases; on any other platform the notification is ignored.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    // Waits 1.5 seconds before pushing the popup built from the notification
                    // itself.
                    await Task.Delay(1500);
                    await Navigation.PushPopupAsync(new NotificationPage(notification));
                    break;
                  
                case Device.Android:
                    // On Android, a null Title sends the "id" entry of CustomData to the
                    // notification service, and the popup is built from the returned data; when
                    // state is false, nothing is shown.
                    if (notification.Title == null)
                    {
                        UserDialogs.Instance.ShowLoading();
                        var response = await Services.NotificationService.Instance.GetNotification(notification.CustomData["id"]);
                        UserDialogs.Instance.HideLoading();
                        if (response.state)
                        {
                            await Navigation.PushPopupAsync(new NotificationPage(response.data));
                        }

                    }
                    else
                    {
                        await Task.Delay(1500);
                        await Navigation.PushPopupAsync(new NotificationPage(notification));
                    }
                    break; 
            }  
            
        }

        private void About_Clicked(System.Object sender, System.EventArgs e)
        {
            // Opens an external page in a browser tab instead of pushing a page on the navigation
            // stack.
            Utilities.Instance.OpenCustomBrowserTab("http://insurer.example/about.html");
        }

        private async void Faqs_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new FAQsPage());
        }

        private async void Feedback_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ToolbarPages.FeedbackPage());
        }
    }
}
