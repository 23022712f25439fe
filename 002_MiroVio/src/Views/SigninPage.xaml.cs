/*
 * Sets up the sign-in screen: the view model is given this page's navigation stack, and two tap
 * handlers either open the password-reset popup or push the sign-up page onto that same stack.
 */
using System;
using MiroVio.Models;
using MiroVio.Services;
using MiroVio.ViewModels;
using MiroVio.Views.PasswordPages;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SigninPage : ContentPage
    {
        public SigninPage()
        {
            InitializeComponent();

            // The view model is handed this page's Navigation rather than creating its own.
            BindingContext = new SignInViewModel(Navigation);
            Utilities.Instance.iOSUIChange(true, null, FormFrame);
        }

        private async void ResetLink_OnTapped(object sender, EventArgs e)
        {
            // The reset page opens as a popup over the sign-in page, not as a page pushed onto the
            // stack.
            await Navigation.PushPopupAsync( new ResetPassPage()); 
        }

        private async void Signup_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SignupPage());
        }
    }
}
