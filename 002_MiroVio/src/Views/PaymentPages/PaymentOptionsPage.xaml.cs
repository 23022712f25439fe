/*
 * Code-behind for a payment options page. Each constructor binds a PaymentViewModel to the page's
 * navigation, hides the cash frame for users whose channel is "CUST", passes four frames to an iOS
 * styling helper, and rounds two pay buttons on iOS. The two tap handlers work as an accordion:
 * opening one panel closes the other and resets its arrow icon, while tapping an already open
 * panel closes both.
 */
using Syncfusion.XForms.ComboBox;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiroVio.ViewModels;
using System.Collections.Generic;
using RestSharp;
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiroVio.Views.PaymentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentOptionsPage : ContentPage
    {        
        public PaymentOptionsPage()
        {
            InitializeComponent();
            BindingContext = new PaymentViewModel(this.Navigation);
            // Both constructors pass the same four frames, with the flag set to true.
            List<Frame> frames = new List<Frame> { CashFrame, CheckoutInstrFrame, CustomerFrame, OnlineCheckoutFrame };
            Utilities.Instance.iOSUIChange(true, frames);
            // Users on the "CUST" channel never see the cash option.
            if (LocalCache.Instance.UserChannel == "CUST")
            {
                CashFrame.IsVisible = false;
            }
            if(Device.RuntimePlatform == "iOS")
            {
                CashPayButton.CornerRadius = 15;
                CardPayButton.CornerRadius = 15;
            }
        }

        private void Cash_OnTapped(object sender, EventArgs e)
        {
            // Opening the customer panel also closes the instructions panel and resets its arrow,
            // so at most one panel is open at a time; if it is already open, both panels close and
            // both arrows go back to "forward.png".
            if (!CustomerFrame.IsVisible)
            {
                CashForward.Source = "down.png";
                CustomerFrame.IsVisible = true;                
                CheckoutInstrFrame.IsVisible = false;                
                CheckoutForward.Source = "forward.png";
            }
            else
            {
                CashForward.Source = "forward.png";
                CustomerFrame.IsVisible = false;                
                CheckoutInstrFrame.IsVisible = false;                
                CheckoutForward.Source = "forward.png";
            }
        }

        private void Card_OnTapped(object sender, EventArgs e)
        {
            // This mirrors Cash_OnTapped, with the instructions panel and the customer panel
            // swapping roles.
            if (!CheckoutInstrFrame.IsVisible)
            {
                CheckoutForward.Source = "down.png";
                CheckoutInstrFrame.IsVisible = true;
                CustomerFrame.IsVisible = false;               
                CashForward.Source = "forward.png";
            }
            else
            {
                CheckoutForward.Source = "forward.png";
                CheckoutInstrFrame.IsVisible = false;
                CustomerFrame.IsVisible = false;
                CashForward.Source = "forward.png";
            }
        }
        
        /// <summary>
        /// Does the same setup as the parameterless constructor and also shows the premium and
        /// policy id. A null premium shows as an empty string, because Nullable ToString returns ""
        /// when there is no value.
        /// </summary>
        public PaymentOptionsPage(int polId, decimal? premium)
        {
            InitializeComponent();
            BindingContext = new PaymentViewModel(this.Navigation);
            PremAmt.Text = premium.ToString();
            PolId.Text = polId.ToString();
            if (LocalCache.Instance.UserChannel == "CUST")
            {
                CashFrame.IsVisible = false;
            }
           
            List<Frame> frames = new List<Frame> { CashFrame, CheckoutInstrFrame, CustomerFrame, OnlineCheckoutFrame};
            Utilities.Instance.iOSUIChange(true, frames);
            if (Device.RuntimePlatform == "iOS")
            {
                CashPayButton.CornerRadius = 15;
                CardPayButton.CornerRadius = 15;
            }
        }
    }
}
