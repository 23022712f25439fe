/*
 * Code-behind for a personal accident purchase form. Its three constructors open the form empty,
 * filled from a premium quote, or filled from an existing policy head. Each one binds a new
 * BuyPAViewModel, adjusts the frame for iOS and loads the policy years into both date pickers. The
 * event handlers fill or clear the contact fields from LocalCache when a checkbox changes, keep
 * the currency label in step with the picker, and open the terms popup. Currency selection waits
 * until the view model announces its currency list.
 */
using Newtonsoft.Json;
using MiroVio.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.Buttons;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.BuyPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPersonalAccidentPage : ContentPage
    {
        public BuyPersonalAccidentPage()
        {
            InitializeComponent();
            // The binding context has to be set first, because SelectCurrency casts it to
            // BuyPAViewModel to subscribe to it.
            BindingContext = new BuyPAViewModel(Navigation);
            Utilities.Instance.iOSUIChange(true, null, this.FormFrame);

            this.StartDate.YearItemsSource = Utilities.GetPolicyYears();
            this.EndDate.YearItemsSource = Utilities.GetPolicyYears();
        }

        public BuyPersonalAccidentPage(Models.ProductModels.PAPremium pp)
        {
            InitializeComponent();
            BindingContext = new BuyPAViewModel(Navigation);
            Utilities.Instance.iOSUIChange(true, null, this.FormFrame);

            this.StartDate.YearItemsSource = Utilities.GetPolicyYears();
            this.EndDate.YearItemsSource = Utilities.GetPolicyYears();

            this.FullName.Text = pp.FULL_NAME;
            this.ContactNo.Text = pp.PHONE;
            this.Email.Text = pp.EMAIL;
            // SelectCurrency only subscribes, so the next line sets the label right away and the
            // code shows before the currency list loads.
            SelectCurrency(pp.CURRENCY);
            CurrencyLabel.Text = pp.CURRENCY;
            this.SI.Text = pp.SUM_INSURED.ToString();
            this.StartDate.SetDate(pp.START_DATE);
            this.EndDate.SetDate(pp.END_DATE);
            // "CLR" maps to "Clerical". Any other value, null included, gives "Non-Clerical".
            JobPicker.SelectedItem = pp.WORK_NATURE == "CLR" ? "Clerical" : "Non-Clerical";
            // Once the quote's values are on the form, the shared cache drops the quote and its
            // underwriting flag.
            LocalCache.Instance.ContinueUnderwriting = false;
            LocalCache.Instance.PAQuote = null;
        }

        public BuyPersonalAccidentPage(Models.Entities.INS_POLICY_HEAD policy)
        {
            InitializeComponent();
            BindingContext = new BuyPAViewModel(Navigation);
            ((BuyPAViewModel)BindingContext).PaPremium.POL_ID = policy.PH_TXT_STATE == "P" ? policy.PH_SYS_ID : (int?)null;
            Utilities.Instance.iOSUIChange(true, null, this.FormFrame);

            this.StartDate.YearItemsSource = Utilities.GetPolicyYears();
            this.EndDate.YearItemsSource = Utilities.GetPolicyYears();

            this.FullName.Text = policy.PH_CUST_NAME;
            this.ContactNo.Text = policy.PH_CUST_PHONE;
            this.Email.Text = policy.PH_CUST_EMAIL;
            this.Address.Text = policy.PH_ADDRESS;
            SelectCurrency(policy.PH_CUR_CODE);
            CurrencyLabel.Text = policy.PH_CUR_CODE;
            this.SI.Text = policy.PH_SI.ToString();
            // A null from or to date falls back to the current time.
            this.StartDate.SetDate(policy.PH_FROM_DATE ?? DateTime.Now);
            this.EndDate.SetDate(policy.PH_TO_DATE ?? DateTime.UtcNow);
            // Work nature is read from the first PA risk row. A null or empty risk list gives
            // "Non-Clerical".
            JobPicker.SelectedItem = policy.INS_PA_RISK?.FirstOrDefault()?.PR_WORK_NATURE == "CLR" ? "Clerical" : "Non-Clerical";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void BuyingCheckBox_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // The explicit true and false comparisons mean any other checkbox state changes no
            // field.
            if (BuyingCheckBox.IsChecked==true) 
            {
                FullName.Text = LocalCache.Instance.FullName;
                ContactNo.Text = LocalCache.Instance.UserTel;
                Email.Text = LocalCache.Instance.UserEmail;
                Address.Text = LocalCache.Instance.PAddress;
            }
            else if (BuyingCheckBox.IsChecked == false)
            {
                FullName.Text = string.Empty;
                ContactNo.Text = string.Empty;
                Email.Text = string.Empty;
                Address.Text = string.Empty;
            }
        }

        // Selects the currency of this code once the view model's list has arrived.
        private void SelectCurrency(string code)
        {
            var viewModel = (BuyPAViewModel)BindingContext;
            // Each call adds another handler, and the selection runs again whenever "Curren" is
            // raised. If no entry matches the code, for example "XYZ", FirstOrDefault returns null
            // and the picker gets no selection.
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Curren")
                {
                    CurrencyPicker.SelectedItem = viewModel.Curren.FirstOrDefault(c => c.CODE == code);
                }
            };
        }

        //to get the currency value and update the SI description
        private void CurrencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            // SelectedIndex is -1 when nothing is selected. This guard stops ItemsSource from
            // being indexed with -1.
            if (CurrencyPicker.SelectedIndex != -1)
            {
                // Items in the picker are makelov entries, and the label shows their CODE.
                var currency = (Models.Lovs.makelov)picker.ItemsSource[selectedIndex];
                this.CurrencyLabel.Text = currency.CODE;
            }

        }

        private void OtherPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            // Indexes 0 and 1 both enable HazardDesc. Any other index leaves it as it was.
            switch (picker.SelectedIndex)
            {
                case 0:
                    this.HazardDesc.IsEnabled = true;
                    break;
                case 1:
                    this.HazardDesc.IsEnabled = true;
                    break;
            }
        }

        private async void Terms_Tapped(object sender, EventArgs e)
        {
            // Shows the terms as a popup page over the form, with animation.
            await Navigation.PushPopupAsync(new TermsAndConditionsPage(), true);
        }

        private void BuyingCheckBoxNo_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            if (BuyingCheckBoxNo.IsChecked == true)
            {
                FullName.Text = string.Empty;
                ContactNo.Text = string.Empty;
                Email.Text = string.Empty;
                // Checking this box clears name, phone and email and unchecks the self-fill box.
                // This handler leaves Address unchanged.
                BuyingCheckBox.IsChecked = false;
            }
            else if (BuyingCheckBoxNo.IsChecked == false)
            {
                FullName.Text = string.Empty;
                ContactNo.Text = string.Empty;
                Email.Text = string.Empty;
            }

        }
    }
}
