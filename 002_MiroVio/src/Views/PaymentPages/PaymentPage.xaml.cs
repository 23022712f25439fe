/*
 * Shows the checkout page for an insurance premium, fills its labels from the quote result passed
 * to the chosen constructor, and keeps the displayed total in step with the user's delivery,
 * extra-premium and referral choices. Each constructor writes the premium, maturity date and
 * policy type into the shared LocalCache.Instance singleton so that later steps can read them,
 * then applies iOS-only styling. The event handlers share state through that cache and through the
 * text of page labels: delivYN records whether a postal delivery charge is currently in the total,
 * and DeliveryCharge reads it. Delivery handlers adjust the total shown on screen, while the
 * extra-premium handlers rebuild it from the cached base premium. BtnPay_OnClicked stores the
 * extra premium in the cache.
 */
using System;
using System.Collections.Generic;
using MiroVio.Models.ApiModels;
using MiroVio.ViewModels;
using Acr.UserDialogs;
using MiroVio.Models.Lovs;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.PaymentPages
{
    public partial class PaymentPage : ContentPage
    {
        /// <summary>
        /// Only binds the view model and applies platform styling; no premium data is shown.
        /// </summary>
        public PaymentPage()
        {
            this.InitializeComponent();
            this.BindingContext = new PaymentViewModel(this.Navigation, true);
            
            // The same iOS block ends every constructor: it rounds both buttons and passes the
            // four frames to Utilities.Instance.iOSUIChange.
            if(Device.RuntimePlatform == "iOS")
            {
                btnPay.CornerRadius = 15;
                CancelBtn.CornerRadius = 15;


                List<Frame> frames = new List<Frame>{additPrem, ProductFrame, DeliveryFrame, ReferralFrame};
                Utilities.Instance.iOSUIChange(true, frames, null);
            }
        }
        /// <summary>
        /// Takes already formatted strings, so the currency, amount and id labels show them exactly
        /// as given.
        /// </summary>
        public PaymentPage(string currency, string amount, string id)  
        {
            this.InitializeComponent();
            this.BindingContext = new PaymentViewModel(this.Navigation, true);
            lPCurrency.Text = currency;
            lPAmount.Text = amount;
            lPID.Text = id;
            
            if(Device.RuntimePlatform == "iOS")
            {
                btnPay.CornerRadius = 15;
                CancelBtn.CornerRadius = 15;


                List<Frame> frames = new List<Frame>{additPrem, ProductFrame, DeliveryFrame, ReferralFrame};
                Utilities.Instance.iOSUIChange(true, frames, null);
            }
        }

        /// <summary>
        /// Builds the page from a home-owners premium result and always shows and caches the
        /// base-currency amount NetPremBC as GHS.
        /// </summary>
        public PaymentPage(PostReturnJson<HomePremiumReturnJson> gp, DateTime startDate,DateTime endDate,string product,string siCurr,string si)
        {
            this.InitializeComponent();
            this.BindingContext = new PaymentViewModel(this.Navigation, true);
            lPCurrency.Text = "GHS";
            // The f2 format gives two decimals, so a NetPremBC of 250.5 is shown as "250.50".
            lPAmount.Text = string.Format("{0:f2}", gp.data.NetPremBC);
            lPID.Text = gp.data.ID.ToString();
            invoiceAmount.Text = string.Format("{0:f2}", gp.data.NetPremBC);
            grossPremiumId.Text = gp.data.ID.ToString();
            lCurren.Text = "GHS";
            totalAmount.Text = string.Format("{0:f2}", gp.data.NetPremBC);
            // staticPrem is the base premium that the extra-premium handlers add to when they
            // rebuild the total.
            LocalCache.Instance.PolicyMaturityDate = endDate;
            LocalCache.Instance.staticPrem = gp.data.NetPremBC;
            this.startDate.Date = startDate;
            this.polType.Text = product;
            LocalCache.Instance.PolicyType = product;
            this.ProductName.Text = product;
            this.SiCurr.Text = siCurr;
            this.Si.Text = si;
            // The additional-premium frame is hidden for this product.
            this.additPrem.IsVisible = false;
            
            
            
            if(Device.RuntimePlatform == "iOS")
            {
                btnPay.CornerRadius = 15;
CancelBtn.CornerRadius = 15;

                List<Frame> frames = new List<Frame>{additPrem, ProductFrame, DeliveryFrame, ReferralFrame};
                Utilities.Instance.iOSUIChange(true, frames, null);
            }
        }
        /// <summary>
        /// Uses the foreign-currency amount NetPremFC and the quote's CURRENCY, falling back to GHS
        /// when CURRENCY is null.
        /// </summary>
        public PaymentPage(PaymentPageData data)
        {
            this.InitializeComponent();
            this.BindingContext = new PaymentViewModel(this.Navigation, true);
            lPCurrency.Text = data.Json.CURRENCY ?? "GHS";
            lPAmount.Text = string.Format("{0:f2}", data.Json.NetPremFC);
            lPID.Text = data.Json.ID.ToString();
            invoiceAmount.Text = string.Format("{0:f2}", data.Json.NetPremFC);
            grossPremiumId.Text = data.Json.ID.ToString();
            totalAmount.Text = string.Format("{0:f2}", data.Json.NetPremFC);
            LocalCache.Instance.staticPrem = data.Json.NetPremFC;
            LocalCache.Instance.PolicyMaturityDate = data.EndDate;
            this.startDate.Date = data.StartDate;
            // Maps product codes to display names; any code not listed leaves the labels and the
            // cached PolicyType unchanged.
            switch (data.Product)
            {
                case "MP01":
                    this.polType.Text = "Motor Comprehensive";
                    this.ProductName.Text = "Motor Comprehensive";
                    LocalCache.Instance.PolicyType = "Motor Comprehensive";
                    break;
                case "MP02":
                    this.polType.Text = "Motor Third Party Only";
                    this.ProductName.Text = "Motor Third Party Only";
                    LocalCache.Instance.PolicyType = "Motor Third Party Only";
                    break;
                case "MP03" :
                    this.polType.Text = "Motor Third Party Fire and Theft";
                    this.ProductName.Text = "Motor Third Party Fire and Theft";
                    LocalCache.Instance.PolicyType = "Motor Third Party Fire and Theft";
                    break;
                // Home and Pa set only ProductName and leave polType as it was.
                case "Home":
                    this.ProductName.Text = "Home Owners";
                    LocalCache.Instance.PolicyType = "Home Owners";
                    break;
                case "Pa":
                    this.ProductName.Text = "Personal Accident";
                    LocalCache.Instance.PolicyType = "Personal Accident";
                    break;
            }
            
            this.SiCurr.Text = data.Json.CURRENCY ?? "GHS";
            this.Si.Text = data.SumInsured;
            this.additPrem.IsVisible = false;
            if (Device.RuntimePlatform == "iOS")
            {
                btnPay.CornerRadius = 15;
                CancelBtn.CornerRadius = 15;
                Utilities.Instance.iOSUIChange(true, new List<Frame>{additPrem , ProductFrame, DeliveryFrame, ReferralFrame} , null);
            }
        }

             /// <summary>
             /// Travel quotes take their currency from SiCurrency rather than from the quote JSON.
             /// </summary>
             public PaymentPage(TravelPamentPageData data)
        {
            this.InitializeComponent();
            this.BindingContext = new PaymentViewModel(this.Navigation, true);
            lPCurrency.Text = data.SiCurrency;
            lPAmount.Text = string.Format("{0:f2}", data.Json.NetPremFC);
            lPID.Text = data.Json.ID.ToString();
            invoiceAmount.Text = string.Format("{0:f2}", data.Json.NetPremFC);
            grossPremiumId.Text = data.Json.ID.ToString();
            totalAmount.Text = string.Format("{0:f2}", data.Json.NetPremFC);
            // Converted to decimal so it can be stored in the same cache field as the other
            // products' premiums.
            LocalCache.Instance.staticPrem = Convert.ToDecimal(data.Json.NetPremFC);
            LocalCache.Instance.PolicyMaturityDate = data.EndDate;
            this.startDate.Date = data.StartDate;
             this.polType.Text = "Travel";
             this.ProductName.Text = "Travel";
             LocalCache.Instance.PolicyType = "Travel";
            this.additPrem.IsVisible = false;
              this.SiCurr.Text = data.SiCurrency;
            this.Si.Text = data.SumInsured;
            // For travel the sum-insured caption is relabelled as a benefit amount.
            this.SumInsText.Text = "BENEFIT AMOUNT";
            
            if (Device.RuntimePlatform == "iOS")
            {
                btnPay.CornerRadius = 15;
                CancelBtn.CornerRadius = 15;
                List<Frame> frames = new List<Frame>{additPrem, ProductFrame, DeliveryFrame, ReferralFrame};
                Utilities.Instance.iOSUIChange(true, frames, null);
            }
        }

        /// <summary>
        /// Same as the home-owners constructor, but for a personal-accident premium result.
        /// </summary>
        public PaymentPage(PostReturnJson<PAPremiumReturnJson> gp, DateTime startDate,DateTime endDate,string product,string siCurr,string si)
        {
            this.InitializeComponent();
            this.BindingContext = new PaymentViewModel(this.Navigation, true);
            lPCurrency.Text = "GHS";
            lPAmount.Text = string.Format("{0:f2}", gp.data.NetPremBC);
            lPID.Text = gp.data.ID.ToString();
            invoiceAmount.Text = string.Format("{0:f2}", gp.data.NetPremBC);
            grossPremiumId.Text = gp.data.ID.ToString();
            lCurren.Text = "GHS";
            totalAmount.Text = string.Format("{0:f2}", gp.data.NetPremBC);
            LocalCache.Instance.PolicyMaturityDate = endDate;
            LocalCache.Instance.staticPrem = gp.data.NetPremBC;
            this.startDate.Date = startDate;
            this.polType.Text = product;
            this.ProductName.Text = product;
            // The cached policy type is fixed to "Personal Accident" whatever product string was
            // passed in.
            LocalCache.Instance.PolicyType = "Personal Accident";
            this.additPrem.IsVisible = false;
            this.SiCurr.Text = siCurr;
            this.Si.Text = si;
            
            
            
            if(Device.RuntimePlatform == "iOS")
            {
                btnPay.CornerRadius = 15;
                CancelBtn.CornerRadius = 15;


                List<Frame> frames = new List<Frame>{additPrem, ProductFrame, DeliveryFrame, ReferralFrame};
                Utilities.Instance.iOSUIChange(true, frames, null);
            }
        }

        /// <summary>
        /// Returns to the previous page on the navigation stack without storing anything.
        /// </summary>
        private async void CancelBtn_OnClicked(object sender, EventArgs e)
        {
            await this.Navigation.PopAsync();
        }

        /// <summary>
        /// Refills the payment request fields each time the premium id text changes.
        /// </summary>
        private void GrossPremiumId_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            merchantKey.Text = "YOUR_MERCHANT_ID";
            sendInvoice.Text = "false";
            var tempDate = DateTime.Now;
            // The order code joins the premium id with the current date and time in the culture's
            // general "G" pattern.
            orderCode.Text = grossPremiumId.Text + tempDate.ToString("G");
            emailOrMobileNumber.Text = "e-insurance@insurer.example";
        }

        /// <summary>
        /// Index 0 adds the delivery charge to the total shown and shows the postal address entry;
        /// index 1 removes the charge and shows the branch picker.
        /// </summary>
        private void DelvOpt_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var del_Charge = Convert.ToDouble(LocalCache.Instance.DeliveryAmount); // Delivery Charge
            // The current total is parsed back from the label, so each change builds on whatever
            // is on screen now.
            var currentTotal = Convert.ToDouble(totalAmount.Text); // Total Amount

            var selectedVal = ((Picker)sender).SelectedIndex;
            if (selectedVal == 0)
            {//Postal
                // For a non-GHS policy the GHS delivery charge is divided by CURRENCY_RATE, so a
                // charge of 50 at a rate of 12.5 adds 4.
                if (LocalCache.Instance.PaymmentPageData.Json.CURRENCY != "GHS")
                {
                    var delCharge = Convert.ToDecimal(del_Charge) / LocalCache.Instance.PaymmentPageData.Json.CURRENCY_RATE;

                    var total = Convert.ToDecimal(currentTotal) + delCharge;
                    
                    totalAmount.Text = total.Value.ToString("N");
                }
                else
                {
                    var amt = currentTotal + del_Charge;
                    totalAmount.Text = amt.ToString("N");    
                }
                
                sPostalAddress.IsVisible = true;
                sBranch.IsVisible = false;
                // Marks the charge as included so that DeliveryCharge and the branch case know to
                // count or remove it.
                delivYN.Text = "Y";
                LocalCache.Instance.DELIVERY_YN = "Y";
                custBranch.Text = "";
                
                // The toast always states the charge in GHS, before any currency conversion.
                UserDialogs.Instance.Toast($"Delivery charge is GHS {del_Charge}");
            }
            else if(selectedVal == 1)
            {// Branch
                // Subtracts only when postal delivery had been marked; otherwise nothing was added
                // and the total stays as it is.
                if (delivYN.Text != "Y")
                {
                    del_Charge = 0; // no delivery charge was added to the total
                }
                if (LocalCache.Instance.PaymmentPageData.Json.CURRENCY != "GHS")
                {
                    var delCharge = Convert.ToDecimal(del_Charge) / LocalCache.Instance.PaymmentPageData.Json.CURRENCY_RATE;

                    // The sum is nullable because the rate is, so .Value is read before formatting
                    // with the N pattern.
                    var total = Convert.ToDecimal(currentTotal) - delCharge;
                    
                    totalAmount.Text = total.Value.ToString("N");
                }
                else
                {
                    var amt = currentTotal - del_Charge;
                    totalAmount.Text = amt.ToString("N");
                }
                
                
                sBranch.IsVisible = true;
                sPostalAddress.IsVisible = false;
                delivYN.Text = "N";
                LocalCache.Instance.DELIVERY_YN = "N";
                entdelAddress.Text = "";
            }
            
            
        }

        /// <summary>
        /// Saves the typed delivery address to the cache and marks delivery as chosen when the
        /// entry loses focus.
        /// </summary>
        private void EntdelAddress_OnUnfocused(object sender, FocusEventArgs e)
        {
            LocalCache.Instance.DELIVERY_ADDRESS = entdelAddress.Text;
            delivYN.Text = "Y";
        }

        private void Ppickupbranch_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            // A SelectedIndex of -1 means nothing is selected, and then the cache and labels are
            // left untouched.
            if (ppickupbranch.SelectedIndex != -1)
            {
                LocalCache.Instance.DELIVERY_YN = "N";
                delivYN.Text = "N";
                // The selected item is cast to makelov, and its CODE is what gets cached as the
                // pickup branch.
                makelov selectedItem = (makelov)picker.ItemsSource[selectedIndex];
                LocalCache.Instance.DELIVERY_BRANCH = selectedItem.CODE;
                custBranch.Text = selectedItem.CODE;
                entdelAddress.Text = "";
            }
        }

        private void RefBranch_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            // Stores the referral branch code in the cache and in referBranch only when an item is
            // selected.
            if (selectedIndex != -1)
            {
                makelov selectedItem = (makelov)picker.ItemsSource[selectedIndex];
                LocalCache.Instance.REF_BRANCH = selectedItem.CODE;
                referBranch.Text = selectedItem.CODE;
            }
        }

        /// <summary>
        /// Saves the extra premium to the cache at pay time; text that does not parse as a number
        /// stores 0, and an empty entry also stores 0.
        /// </summary>
        private void BtnPay_OnClicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(extraPrem.Text))
            {
				double.TryParse(extraPrem.Text, out var extraPremium);
				LocalCache.Instance.EXTRA_PREM = extraPremium;
            }
            else
            {
	            LocalCache.Instance.EXTRA_PREM = 0;
            }
        }

        /// <summary>
        /// Unlike the delivery handler, this rebuilds the total from the cached base premium, so
        /// any earlier extra premium is replaced, not added to.
        /// </summary>
        private void ExtraPrem_OnUnfocused(object sender, FocusEventArgs e)
        {
            try
            {
	            if (!string.IsNullOrEmpty(this.extraPrem.Text))

	            {
		            decimal.TryParse(this.extraPrem.Text, out var xpPrem);
		            var netPrem = LocalCache.Instance.staticPrem;
		            // With extra "10", base 250 and no delivery, the total shown becomes "260.00";
		            // text that does not parse counts as 0.
		            var newPremium = xpPrem + netPrem + DeliveryCharge();
		            totalAmount.Text = $"{newPremium:f2}";
		            
	            }
	            else
	            {
		            // An empty entry shows the base premium plus any delivery charge.
		            totalAmount.Text = $"{LocalCache.Instance.staticPrem + DeliveryCharge():f2}";
		            
	            }
            }
            catch (Exception exception)
            {
	            var message = exception.Message;
            }
        }

        /// <summary>
        /// Index 0 shows the extra-premium entry; other values, including null when the sender is
        /// not a Picker, hide nothing.
        /// </summary>
        private void ExtraPremPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
	        var index = (sender as Picker)?.SelectedIndex;
	        switch (index)
	        {
		        case 0:
			        extraPrem.IsVisible = true;
			        break;
			    // Index 1 drops the extra premium completely: it hides and clears the entry,
			    // resets the cached value and shows base plus delivery again.
			    case 1 :
				    extraPrem.IsVisible = false;
				    totalAmount.Text = $"{LocalCache.Instance.staticPrem + DeliveryCharge():f2}";
				    LocalCache.Instance.EXTRA_PREM = 0;
	                extraPrem.Text = string.Empty;
				    break;
				    
	        }
        }

        // The delivery charge in the policy's currency once postal delivery is chosen, else nothing.
        private decimal? DeliveryCharge()
        {
            // delivYN is "Y" only after postal delivery or a delivery address has been set.
            if (delivYN.Text != "Y")
            {
                return 0;
            }
            // Non-GHS policies convert the GHS delivery amount with CURRENCY_RATE, and a null
            // DeliveryAmount counts as 0.
            return LocalCache.Instance.PaymmentPageData.Json.CURRENCY != "GHS"
                ? (LocalCache.Instance.DeliveryAmount ?? 0) / LocalCache.Instance.PaymmentPageData.Json.CURRENCY_RATE
                : LocalCache.Instance.DeliveryAmount ?? 0;
        }

        /// <summary>
        /// IsChecked is nullable, so a null state changes nothing; checking Branch unchecks Agent,
        /// so only one referral list is visible at a time.
        /// </summary>
        private void Branch_StateChanged(object sender, StateChangedEventArgs e)
        {
	        if (Branch.IsChecked != null && (bool) Branch.IsChecked)
	        {
		        refBranch.IsVisible = true;
		        refAgent.IsVisible = false;
		        Agent.IsChecked = false;
	        }
	        else if (Branch.IsChecked != null)
	        {
		        refBranch.IsVisible = false;
	        }
        }

        /// <summary>
        /// Mirrors Branch_StateChanged: checking Agent shows the agent list and unchecks Branch.
        /// </summary>
        private void Agent_StateChanged(object sender, StateChangedEventArgs e)
        {
	        if (Agent.IsChecked != null && (bool) Agent.IsChecked)
	        {
		        refBranch.IsVisible = false;
		        refAgent.IsVisible = true;
		        Branch.IsChecked = false;
	        }
	        else if (Agent.IsChecked != null)
	        {
		        refAgent.IsVisible = false;
	        }
        }
    }
}
