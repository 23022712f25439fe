/*
 * Shows an online card payment: the constructor loads the given URL into a web view, fills labels
 * from its arguments and opens an info popup, while a loading dialog covers each web navigation.
 */
using System;
using Acr.UserDialogs;
using MiroVio.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.PaymentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlinePaymentPage : ContentPage
    {
        public OnlinePaymentPage(string ecardUrl, string transToken, decimal? prem, int? id)
        {
            InitializeComponent();

            BindingContext = new PaymentViewModel(Navigation,false);
            // The this prefix picks the named label, since the parameter shares its name.
            this.transToken.Text = transToken;


            eCardWebView.Source = ecardUrl;

            payId.Text = id.ToString();

            payPrem.Text = prem.ToString();
            

            // The constructor cannot await this, so it returns before the popup finishes opening.
            ShowInfo(prem, id);
        }

        private void ECardWebView_OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            UserDialogs.Instance.ShowLoading(Constants.Loading);
        }

        private void ECardWebView_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            UserDialogs.Instance.HideLoading();
        }

        
        private async void ShowInfo(decimal? prem, int? id)
        {
            
            await Navigation.PushPopupAsync(new OnlinePaymentInfoPage(id, prem));
        }
    }
}
