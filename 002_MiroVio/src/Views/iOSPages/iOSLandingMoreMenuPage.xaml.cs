/*
 * A popup menu. Each tap handler first closes the popup, then replaces the app's main page with a
 * new iOSLandingPage, opens the about page in a browser tab, or does nothing more.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.iOSPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class iOSLandingMoreMenuPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public iOSLandingMoreMenuPage()
        {
            InitializeComponent();
        }

        private async void Menu_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            // The tap's command parameter must be a string or null. Assigning MainPage replaces
            // the whole current page tree.
            Application.Current.MainPage = new NavigationPage(new iOSLandingPage((string)((TappedEventArgs)e).Parameter));
        }

        private async void About_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            Utilities.Instance.OpenCustomBrowserTab("http://insurer.example/about.html");
        }

        private async void Cancel_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
    }
}
