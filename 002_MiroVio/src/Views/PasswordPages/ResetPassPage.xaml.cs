/*
 * Popup page whose XAML bindings resolve against a SignInViewModel built with this page's
 * navigation; its cancel handler closes the popup.
 */
using System;
using MiroVio.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.PasswordPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPassPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public ResetPassPage()
        {
            InitializeComponent();
            BindingContext = new SignInViewModel(Navigation, null);
        }

        async void Cancel_OnClicked(object sender, EventArgs e)
        {
            // Removes the topmost popup from the popup stack, dismissing this page.
            await Navigation.PopPopupAsync();
        }
    }
}
