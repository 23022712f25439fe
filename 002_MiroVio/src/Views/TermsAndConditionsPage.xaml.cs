/*
 * A popup page, built from its compiled XAML, that closes itself when its tap handler runs.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public TermsAndConditionsPage()
        {
            InitializeComponent();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // PopPopupAsync removes the topmost popup, so this closes this page only while it is
            // on top.
            await Navigation.PopPopupAsync();
        }
    }
}
