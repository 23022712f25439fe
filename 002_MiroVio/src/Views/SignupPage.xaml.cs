/*
 * Code-behind for a sign-up page that creates its view model with the page's navigation, fills the
 * date-of-birth year list, applies a platform UI adjustment to the form frame, and hides the
 * gender control on iOS.
 */
using Acr.UserDialogs;
using MiroVio.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignupPage : ContentPage
	{
		public SignupPage ()
		{
			this.InitializeComponent ();
            BindingContext = new SignUpViewModel(this.Navigation);
            DateOfBirth.YearItemsSource = Utilities.GetDobYears();
            Utilities.Instance.iOSUIChange(true, new List<Frame>() { FormFrame }, null);

            if (Device.RuntimePlatform == "iOS")
                Gender.IsVisible = false;
        }

        private void ConfirmPassword_Unfocused(object sender, FocusEventArgs e)
        {
            // The check runs only when the confirm field loses focus; on a mismatch the field is
            // cleared, so the user must type it again.
            if (Password.Text != ConfirmPassword.Text)
            {
                UserDialogs.Instance.Toast("Your passwords do not match");
                ConfirmPassword.Text = string.Empty;
            }
        }

        private void TwoFactor_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            UserDialogs.Instance.Alert("One-time password (OTP) is an added level of security whereby a code is sent to your phone for authentication before login", "OTP Authentication");
        }
    }
}
