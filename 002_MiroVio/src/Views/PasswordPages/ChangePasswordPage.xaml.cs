/*
 * Shows a popup for changing a password, backed by a ProfileSettingsViewModel, and checks the two
 * password entries in the code-behind whenever one loses focus, clearing fields that fail. Tapping
 * the bound gesture or pressing Cancel closes the popup.
 */
using System;
using Acr.UserDialogs;
using MiroVio.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.PasswordPages
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class ChangePasswordPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
            // The view model receives this page's Navigation.
            BindingContext = new ProfileSettingsViewModel(Navigation);
        }

        private void ConfirmPass_OnUnfocused( object sender, FocusEventArgs e )
        {
            // An empty confirmation is not checked, so leaving it blank raises no toast; a
            // mismatch clears both fields.
            if ( !string.IsNullOrEmpty( confirmPass.Text ) && password.Text != confirmPass.Text)
            {
                UserDialogs.Instance.Toast("The passwords do not match");
                password.Text = "";
                confirmPass.Text = "";
            }
        }

        private async void TapGestureRecognizer_OnTapped( object sender, EventArgs e )
        {
            await Navigation.PopPopupAsync();
        }

        private void Password_OnUnfocused( object sender, FocusEventArgs e )
        {
            // Null text counts as length 0, so an empty field is also rejected; "abc" (3 < 6) is
            // cleared.
            if ( ( password.Text?.Length ?? 0 ) < 6 )
            {
                UserDialogs.Instance.Toast("Your password should have 6 or more characters");
                password.Text = "";
            }
        }

        private async void Cancel_OnClicked( object sender, EventArgs e )
        {
            // Same popup dismissal as the tap handler.
            await Navigation.PopPopupAsync();
        }
    }
}
