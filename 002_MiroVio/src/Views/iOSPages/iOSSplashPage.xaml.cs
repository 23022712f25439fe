/*
 * Shows a splash page without a navigation bar, plays an icon animation each time it appears, then
 * replaces itself with the dashboard or the landing page depending on the cached login status.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.iOSPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class iOSSplashPage : ContentPage
    {
        public iOSSplashPage ()
        {
			InitializeComponent();
			
            NavigationPage.SetHasNavigationBar(this,false);
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ScaleIcon();
        }

        async void ScaleIcon()
        {
            await Task.Delay(2000);

            await icon.ScaleTo(0.5, 500, Easing.CubicInOut);

            // Scale and fade run together, so navigation waits for the longer 1000 ms scale.
            await
            Task.WhenAll(
                icon.ScaleTo(100, 1000, Easing.CubicInOut),
                icon.FadeTo(0, 700, Easing.CubicInOut)
            );

            // Any status other than true leads to the landing page.
            if (LocalCache.Instance.LoginStatus == true)
            {
                // Inserting before index 0 makes the new page the root, so the pop below removes
                // the splash and leaves only that page.
                Navigation.InsertPageBefore(new iOSDashboardPage(), Navigation.NavigationStack[0]);
               
            }
            else
            {
                Navigation.InsertPageBefore(new iOSLandingPage(), Navigation.NavigationStack[0]);
            }

            await Navigation.PopToRootAsync(false);
        }
    }
}
