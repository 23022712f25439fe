/*
 * Serves as the app's main drawer-and-detail shell: the drawer menu's tapped items swap the Detail
 * page, and its buttons open web pages, a store listing, a chat link, a password popup or
 * sign-out. At construction it may forward a requested page to DashboardPage.Navigate, then offers
 * to resume any quote cached in LocalCache when ContinueUnderwriting is set. CurrentPage records
 * the type shown in Detail, and the back-button override reads it to decide whether to return to
 * the dashboard or let the platform handle the press.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using Acr.UserDialogs;
using Plugin.Share;
using MiroVio.Views.PasswordPages;
using Syncfusion.ListView.XForms;

namespace MiroVio.Views.Menus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPageMenuMaster : MasterDetailPage
    {
        private Type _currentPage;

        public Type CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                // Raises a change notification so bound views see the new page type.
                OnPropertyChanged("CurrentPage");
            }
        }

        public DashboardPageMenuMaster(string page = null)
        {
            InitializeComponent();
            menu.ListView.ItemTapped += OnItemSelected;

            // The default null is not equal to string.Empty, so it is forwarded to
            // DashboardPage.Navigate as well; only an empty string skips this call.
            if (page != string.Empty)
            {
                DashboardPage.Navigate(page);
            }


            // These four checks are independent and the methods are async void, so the constructor
            // does not wait: every cached quote present starts its own confirmation prompt.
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
        }

        /// <summary>
        /// Taps whose data is not a Menu are ignored; TargetType must be a Page type with a
        /// parameterless constructor, or the activation or cast throws.
        /// </summary>
        async void OnItemSelected(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {

            var item = e.ItemData as Menu;
            if (item != null)
            {
                IsPresented = false;
                // The drawer is closed first and Detail is replaced only after a half-second
                // pause.
                await Task.Delay(TimeSpan.FromSeconds(0.5));
                Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));
                // Recorded after the swap so the back-button handler knows which page is showing.
                CurrentPage = item.TargetType;
            }
        }

        void Branches_Clicked(object sender, EventArgs e)
        {
            Utilities.Instance.OpenCustomBrowserTab("https://insurer.example/branches.html");
        }

        void About_Clicked(object sender, EventArgs e)
        {
            Utilities.Instance.OpenCustomBrowserTab("https://insurer.example/about-us.html");
        }

        private async void Rate_Clicked(System.Object sender, System.EventArgs e)
        {
            // Opens the app's store listing in the browser.
            await CrossShare.Current.OpenBrowser("https://play.google.com/store/apps/details?id=com.ralsavia.solralix");
        }

        private async void SignOut_Clicked(System.Object sender, System.EventArgs e)
        {
            var action = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
            {
                Message = "Are you sure you want to sign out?",
                OkText = "YES",
                CancelText="NO",
                Title = "Sign Out",
            });
            if(!action)
            {
                return;
            }

            // Settings are cleared before App.Reset, and the new landing page in a fresh
            // navigation stack replaces the whole shell, dropping the dashboard.
            Settings.ClearEverything();
            App.Reset();
            Application.Current.MainPage = new NavigationPage(new LandingPage());
        }

        public async void NavigateToMotorPage()
        {
            // Any exception from the prompt or the navigation is caught here and shown as a toast,
            // since an async void method cannot pass it to a caller.
            try
            {
                var action = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                {
                    Message = "Do you want to continue your Motor Policy purchase?",
                    OkText = "YES",
                    CancelText = "NO",
                    Title = "Motor Policy Purchase",
                });
                if (action)
                {
                    DashboardPage.Navigate("Motor");
                }

            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast("Something went wrong, you can buy a new motor policy from the Buy tab");
            }
        }
        public async void NavigateToTravelPage()
        {
            try
            {
                var action = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                {
                    Message = "Do you want to continue your Travel Policy purchase?",
                    OkText = "YES",
                    CancelText = "NO",
                    Title = "Travel Policy Purchase",
                });
                if (action)
                {
                    DashboardPage.Navigate("Travel");
                }

            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast("Something went wrong, you can buy a new travel policy from the Buy tab");
            }
        }

        public async void NavigateToPAPage()
        {
            try
            {
                var action = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                {
                    Message = "Do you want to continue your Personal Accident policy purchase?",
                    OkText = "YES",
                    CancelText = "NO",
                    Title = "PA Policy Purchase",
                });
                if (action)
                {
                    // The key passed for personal accident is "Pa"; the other prompts use "Motor",
                    // "Travel" and "Home".
                    DashboardPage.Navigate("Pa");
                }

            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast("Something went wrong, you can buy a new accident policy from the Buy tab");
            }
        }

        public async void NavigateToHomeOwnersPage()
        {
            try
            {
                var action = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                {
                    Message = "Do you want to continue your Home owners policy purchase?",
                    OkText = "YES",
                    CancelText = "NO",
                    Title = "Home owners Policy Purchase",
                });
                if (action)
                {
                    DashboardPage.Navigate("Home");
                }

            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast("Something went wrong, you can buy a new Home owners policy from the Buy tab");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // On the dashboard, returning false leaves the press to the platform's default
                // handling.
                if (CurrentPage == typeof(DashboardPage))
                {
                    return false;
                }
                else
                {
                    CurrentPage = typeof(DashboardPage);
                    // Any other page is replaced by a new dashboard, and true marks the press as
                    // handled.
                    Detail = new NavigationPage(new DashboardPage());
                    // Tells subscribers of "Selector2" to select index 0, to match the dashboard
                    // now shown.
                    MessagingCenter.Send<DashboardPageMenuMaster, int>(this, "Selector2", 0);
                    return true;
                }
            }
            catch (Exception)
            {
                // If anything fails, the press falls back to the platform's default handling.
                return false;
            }

        }

        private void Whatsapp_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Opens a chat with a preset message through the app's URI scheme; if the URI
                // cannot be opened, the catch logs the error and shows a five-second toast.
                Device.OpenUri(new Uri("whatsapp://send?phone=233000000000&text=I%20would%20like%20to%20make%20an%20inquiry%20about%20your%20policies"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                UserDialogs.Instance.Toast("Something went wrong. Please ensure you have Whatsapp installed and try again", TimeSpan.FromSeconds(5));
            }
        }

        private async void ChangePassword_Clicked(System.Object sender, System.EventArgs e)
        {
            // Shows the password change page as a popup over the current page instead of replacing
            // Detail.
            await Navigation.PushPopupAsync(new ChangePasswordPage());
        }
    }
}
