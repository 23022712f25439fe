/*
 * Shows a popup for one INS_POLICY_HEAD, handing it and the page's Navigation to a
 * PolicyOptionsViewModel; cancelling closes the popup.
 */
using MiroVio.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using MiroVio.Models.Entities;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PolicyOptionsPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PolicyOptionsPage(INS_POLICY_HEAD policy)
        {
            InitializeComponent();
            // The view model gets Navigation so it can open or close pages itself.
            BindingContext = new PolicyOptionsViewModel(Navigation, policy);
        }

        async void CancelBtn_OnClicked(object sender, EventArgs e)
        {
            // Removes the topmost popup from the popup stack.
            await Navigation.PopPopupAsync();
        }

    }
}
