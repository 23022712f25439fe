/*
 * Builds the iOS "more" tab: a list of menu entries, each naming a page type that is created and
 * pushed when tapped, plus links for password change, branches, about, WhatsApp, rating and
 * sign-out. Agents and brokers get two extra agency entries. Sign-out asks for confirmation, then
 * clears stored settings, resets the app and replaces the main page with a fresh landing page.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using MiroVio.Views.AgencyPages;
using MiroVio.Views.Menus;
using MiroVio.Views.PasswordPages;
using MiroVio.Views.ProductPages;
using MiroVio.Views.ToolbarPages;
using Plugin.Share;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.iOSPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class iOSMorePage : ContentView
    {
        public iOSMorePage()
        {
            InitializeComponent();
            var menus = new List<Menu>
            {
                new Menu { Title = "Other Products", TargetType = typeof(OtherProductsPage) },
                new Menu { Title = "Claims", TargetType = typeof(ClaimsPage) },
                new Menu { Title = "Renewals", TargetType = typeof(RenewPage) },
                new Menu { Title = "Payment History", TargetType = typeof(TransactionHistoryPage) },
                new Menu { Title = "Customer Profile", TargetType = typeof(UserProfilePage) },
                new Menu { Title = "Feedback", TargetType = typeof(FeedbackPage) },
                new Menu { Title = "FAQs", TargetType = typeof(FAQsPage) }
            };
            // For channel "AGT" or "BRKR", the two agency entries go in after Payment History.
            // Inserting at 4 moves Customer Profile to 5, and inserting at 5 then puts Agency
            // Commission before it, giving Payment History, Agency Production, Agency Commission,
            // Customer Profile.
            if (LocalCache.Instance.UserChannel == "AGT" || LocalCache.Instance.UserChannel == "BRKR")
            {
                menus.Insert(4, new Menu { Title = "Agency Production", TargetType = typeof(AgencyProductionPage) });
                menus.Insert(5, new Menu { Title = "Agency Commission", TargetType = typeof(AgencyCommissionPage) });
            }
            MenuList.ItemsSource = menus;
        }

        /// <summary>
        /// Each TargetType must be a Page with a public parameterless constructor, since
        /// Activator.CreateInstance builds it with no arguments and the result is cast to Page.
        /// </summary>
        private async void MenuList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is Menu item)
            {
                await Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetType));
            }
        }

        private async void ChangePassword_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new ChangePasswordPage());
        }

        private void Branches_Tapped(object sender, EventArgs e)
        {
            Utilities.Instance.OpenCustomBrowserTab("https://insurer.example/branches.html");
        }

        private void About_Tapped(object sender, EventArgs e)
        {
            Utilities.Instance.OpenCustomBrowserTab("https://insurer.example/about-us.html");
        }

        /// <summary>
        /// Opening the WhatsApp URI can throw when the scheme is not handled; the catch turns that
        /// into a toast instead of a crash.
        /// </summary>
        private void Whatsapp_Tapped(object sender, EventArgs e)
        {
            try
            {
                Device.OpenUri(new Uri("whatsapp://send?phone=233000000000&text=I%20would%20like%20to%20make%20an%20inquiry%20about%20your%20policies"));
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast("Something went wrong. Please ensure you have Whatsapp installed and try again", TimeSpan.FromSeconds(5));
            }
        }

        private async void Rate_Tapped(object sender, EventArgs e)
        {
            await CrossShare.Current.OpenBrowser("https://apps.apple.com/us/app/mobile-insurance/id0000000000");
        }

        /// <summary>
        /// Nothing changes unless the user confirms; "NO" or dismissing returns here.
        /// </summary>
        private async void SignOut_Tapped(object sender, EventArgs e)
        {
            var action = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
            {
                Message = "Are you sure you want to sign out?",
                OkText = "YES",
                CancelText = "NO",
                Title = "Sign Out"
            });
            if (!action)
            {
                return;
            }

            // Stored settings are cleared and the app reset before the new landing page is built,
            // so that page starts without the old session.
            Settings.ClearEverything();
            App.Reset();
            Application.Current.MainPage = new NavigationPage(new iOSLandingPage());
        }
    }
}
