/*
 * Code-behind for a motor insurance quote form that either starts empty or is pre-filled from a
 * `RenewMotorPremium` renewal record. Pickers and check boxes copy their chosen codes into
 * companion labels (`ProductLabel`, `CcLabel`, `CurrencyLabel`, `UsageLabel`, `ExcessYN`,
 * `AddTppdYN`), so each field is kept both as display text and as a code. `GetRisks` loads the
 * usage list for whatever product code `ProductLabel` holds. It runs at the end of the renewal
 * constructor and again after each product change, and the usage picker refuses focus until a
 * product is chosen.
 */
using MiroVio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiroVio.ViewModels;
using MiroVio.Models.Lovs;
using MiroVio.Services;
using Acr.UserDialogs;

namespace MiroVio.Views.QuotePages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorQuotePage : ContentPage
    {
        public MotorQuotePage()
        {
            InitializeComponent();
            // The view model is given this page's `Navigation` so it can move between pages.
            BindingContext = new MainMotorPremiumViewModel(this.Navigation);
            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();
            Utilities.Instance.iOSUIChange(true, null, FormFrame);
            // Contact fields are pre-filled from the cached user only while logged in; otherwise
            // they stay blank.
            if (LocalCache.Instance.LoginStatus)
            {
                FullName.Text = LocalCache.Instance.FullName;
                Contact.Text = LocalCache.Instance.UserTel;
                Email.Text = LocalCache.Instance.UserEmail;
            }
            RegYearPicker.ItemsSource = Utilities.GetManufactureYears();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Renewal constructor; `RegYearPicker` is filled before the renewal block because the
        /// year-matching loop reads `RegYearPicker.Items`.
        /// </summary>
        public MotorQuotePage(RenewMotorPremium renewPremium)
        {
            InitializeComponent();
            BindingContext = new MainMotorPremiumViewModel(this.Navigation);
            RegYearPicker.ItemsSource = Utilities.GetManufactureYears();
            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();
            // Only a non-null record with a positive `EP_SYS_ID` pre-fills the form; otherwise the
            // form starts empty, but `GetRisks` still runs.
            if (renewPremium != null && renewPremium.EP_SYS_ID > 0)
            {
                FullName.Text = renewPremium.EP_FULLNAME;
                Contact.Text = renewPremium.EP_PHONE;
                Email.Text = renewPremium.EP_EMAIL;
                VehicleValue.Text = renewPremium.EP_VEHICLE_VALUE.ToString();
                Seats.Text = renewPremium.EP_NO_SEATS.ToString();
                if (renewPremium.EP_EXTRA_TPPD_AMOUNT>0)
                {
                    // `IsChecked` is set before the amount is written so that, if the state-change
                    // handler fires here, its clearing of `AddTppd` cannot wipe the renewal
                    // amount.
                    Extra.IsChecked = true;
                    AddTppd.Text = renewPremium.EP_EXTRA_TPPD_AMOUNT.ToString();
                    AddTppdYN.Text = "Y";
                }
                else
                {
                    Extra.IsChecked = false;
                    AddTppdYN.Text = "N";
                }
                if (renewPremium.EP_EXCESS == "Y")
                {
                    Excess.IsChecked = true;
                    ExcessYN.Text = "Y";
                }
                else
                {
                    Excess.IsChecked = false;
                    ExcessYN.Text = "N";
                }
                // Takes the last two characters of the registration number and selects the year
                // item with the same last two characters, e.g. "...-19" matches "2019"; if several
                // match, the last one wins, and if none match nothing is selected.
                string year = renewPremium.EP_VEH_REG_NO.Substring(renewPremium.EP_VEH_REG_NO.Length - 2);
                
                foreach (string item in RegYearPicker.Items)
                {
                    string itemCode = item.Substring(item.Length - 2);
                    if (itemCode == year)
                        RegYearPicker.SelectedItem = item;
                }

                #region just to set picker

                // Each known code is turned into its display text for the picker, and `Title` is
                // set so that text also shows. The code is written back to the label. An unknown
                // code leaves the picker and its label as they were.
                switch (renewPremium.EP_CC)
                {
                    case "CC1":
                        CcPicker.SelectedItem = "Less than 1600";
                        CcPicker.Title = "Less than 1600";
                        CcLabel.Text = "CC1";
                        break;
                    case "CC2":
                        CcPicker.SelectedItem = "Between 1600 and 2000";
                        CcPicker.Title = "Between 1600 and 2000";
                        CcLabel.Text = "CC2";
                        break;
                    case "CC3":
                        CcPicker.SelectedItem = "Above 2000";
                        CcPicker.Title = "Above 2000";
                        CcLabel.Text = "CC3";
                        break;
                }

                switch (renewPremium.EP_POL_TYPE)
                {
                    case "MP01":
                        ProductPicker.SelectedItem = "MOTOR COMPREHENSIVE";
                        ProductPicker.Title = "MOTOR COMPREHENSIVE";
                        ProductLabel.Text = "MP01";
                        break;
                    case "MP02":
                        ProductPicker.SelectedItem = "MOTOR THIRD PARTY ONLY";
                        ProductPicker.Title = "MOTOR THIRD PARTY ONLY";
                        ProductLabel.Text = "MP02";
                        break;
                    case "MP03":
                        ProductPicker.SelectedItem = "MOTOR THIRD PARTY FIRE AND THEFT";
                        ProductPicker.Title = "MOTOR THIRD PARTY FIRE AND THEFT";
                        ProductLabel.Text = "MP03";
                        break;
                }


                switch (renewPremium.EP_CUR_CODE)
                {
                    case "GHS":
                        CurrencyPicker.SelectedItem = "GHANA CEDIS";
                        CurrencyPicker.Title = "GHANA CEDIS";
                        CurrencyLabel.Text = "GHS";
                        break;
                    case "USD":
                        CurrencyPicker.SelectedItem = "US DOLLARS";
                        CurrencyPicker.Title = "US DOLLARS";
                        CurrencyLabel.Text = "USD";
                        break;
                }

                // Keeps the text before the first space, dropping any time part, e.g. "03/15/2024
                // 12:00:00 AM" becomes "03/15/2024"; with no space, `IndexOf` gives -1,
                // `Remove(0)` yields an empty string and neither parse below succeeds.
                var previousEndDateText = renewPremium.EP_END_DATE.Remove(renewPremium.EP_END_DATE.IndexOf(' ') + 1).Trim();

                DateTime previousEndDate = new DateTime();
                // Tries a two-digit month first, then a one-digit month such as "3/15/2024"; if
                // both fail, `previousEndDate` keeps its default `DateTime.MinValue`.
                if (DateTime.TryParseExact(previousEndDateText, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _))
                {
                    previousEndDate = DateTime.ParseExact(previousEndDateText, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (DateTime.TryParseExact(previousEndDateText, "M/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _))
                {
                    previousEndDate = DateTime.ParseExact(previousEndDateText, "M/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }

                // An expired or unparsed end date makes the new policy start today; otherwise it
                // starts on the previous end date.
                if (previousEndDate < DateTime.UtcNow)
                {
                    StartDate.SetDate(DateTime.Now);
                    // The term is one year less a day, e.g. a start of 15 Mar 2024 gives an end of
                    // 14 Mar 2025.
                    EndDate.SetDate(DateTime.Now.AddYears(1).Subtract(TimeSpan.FromDays(1)));
                }
                else
                {
                    StartDate.SetDate(previousEndDate);
                    EndDate.SetDate(previousEndDate.AddYears(1).Subtract(TimeSpan.FromDays(1)));
                }
                #endregion
            }
            // Loads usage options for the product code now in `ProductLabel`, which the renewal
            // switch above may have just set.
            GetRisks();
        }

        private void StartDate_OnDateSelected(object sender, EventArgs e)
        {
            // Keeps the one-year-less-a-day term whenever the user picks a new start date.
            EndDate.SetDate(StartDate.Date.AddYears(1).Subtract(TimeSpan.FromDays(1)));
        }

        private void Excess_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // `IsChecked` is nullable; an indeterminate (null) state leaves `ExcessYN` unchanged.
            var s = Excess.IsChecked;
            if (s.HasValue)
                if (s.Value)
                    ExcessYN.Text = "Y";
                else
                    ExcessYN.Text = "N";
        }

        private void Extra_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            var s = Extra.IsChecked;
            if (s.HasValue)
                if (s.Value)
                {
                    // Ticking shows an empty amount field for entry; unticking hides it and stores
                    // "0" so the amount is never left blank.
                    AddTppdYN.Text = "Y";
                    AddTppd.IsVisible = true;
                    AddTppd.Text = string.Empty;
                }
                else
                {
                    AddTppdYN.Text = "N";
                    AddTppd.IsVisible = false;
                    AddTppd.Text = "0";
                }
        }

        private void ProductPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The handler assumes `ItemsSource` holds `makelov` objects and that `SelectedIndex`
            // -1 means nothing is selected.
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (ProductPicker.SelectedIndex != -1)
            {
                // Perform logic on the item you get here
                makelov selectedItem = (makelov)picker.ItemsSource[selectedIndex];
                ProductLabel.Text = selectedItem.CODE;
                switch (selectedItem.CODE)
                {
                    // Comprehensive and fire-and-theft products re-enable vehicle value, excess
                    // and currency, and clear any currency choice so the user picks it again.
                    case "MP01":
                    case "MP03":
                        VehicleValueLabel.Text = "VALUE OF VEHICLE";
                        VehicleValue.IsEnabled = true;
                        ExcessLabel.Text = "BUY BACK EXCESS?";
                        Excess.IsEnabled = true;
                        CurrencyPicker.IsEnabled = true;
                        CurrencyPicker.SelectedItem = null;
                        CurrencyPicker.Title = string.Empty;

                        break;
                    // Third-party-only disables vehicle value and excess and forces currency to
                    // the first list item, which the title labels as cedis, then locks the picker.
                    case "MP02":
                        VehicleValueLabel.Text = "VALUE OF VEHICLE - NOT APPLICABLE";
                        ExcessLabel.Text = "BUY EXCESS? - NOT APPLICABLE";
                        Excess.IsEnabled = false;
                        VehicleValue.IsEnabled = false;
                        CurrencyPicker.SelectedItem = CurrencyPicker.Items[0];
                        CurrencyPicker.Title = "GHANA CEDIS";
                        CurrencyPicker.SelectedIndex = 0;
                        CurrencyPicker.IsEnabled = false;
                        break;
                }

                // Each product change reloads the usage list for the new code.
                GetRisks();
            }
            
        }

        private void UsagePicker_SelectedIndexChanged(object sender, EventArgs e)
        {

            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (UsagePicker.SelectedIndex != -1)
            {
                // Perform logic on the item you get here
                makelov selectedItem = (makelov)picker.ItemsSource[selectedIndex];
                // Only the code is kept in `UsageLabel`; the picker shows the item itself.
                UsageLabel.Text = selectedItem.CODE;
            }
           
        }

        private void CurrencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {

            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (CurrencyPicker.SelectedIndex != -1)
            {
                // Perform logic on the item you get here
                makelov selectedItem = (makelov)picker.ItemsSource[selectedIndex];
                // Stores the chosen currency's code, e.g. "GHS" or "USD" as used in the renewal
                // mapping.
                CurrencyLabel.Text = selectedItem.CODE;
            }

        }

        private void CcPicker_SelectedIndexChanged(object sender, EventArgs e)
        {

            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (CcPicker.SelectedIndex != -1)
            {
                // Perform logic on the item you get here
                CubicCapacity selectedItem = (CubicCapacity)picker.ItemsSource[selectedIndex];
                // Cubic capacity items are `CubicCapacity` objects, whose code property is `Code`,
                // unlike the `makelov` items' `CODE`.
                CcLabel.Text = selectedItem.Code;
            }

        }


        /// <summary>
        /// Fire-and-forget async loader: it shows a loading dialog, fetches the usage list for the
        /// code in `ProductLabel.Text`, and hides the dialog on both success and failure. A failure
        /// only shows a general-error toast.
        /// </summary>
        public async void GetRisks()
        {
            try
            {
                UserDialogs.Instance.ShowLoading(Constants.Loading);
                var vehService = new VehicleMakeService();
                var riskres = await vehService.GetServiceRisksLov(ProductLabel.Text);
                // An empty result leaves the previous usage list in place rather than clearing it.
                if (riskres.Any())
                    UsagePicker.ItemsSource = riskres;

                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                var mes = ex.Message;
                Acr.UserDialogs.UserDialogs.Instance.Toast(SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError));
            }
        }

        private void UsagePicker_Focused(object sender, FocusEventArgs e)
        {
            // Usage options depend on the product, so focusing the usage picker before a product
            // is chosen shows a toast and drops focus.
            if (ProductPicker.SelectedItem == null)
            {
                UserDialogs.Instance.Toast("Please select a product first");
                UsagePicker.Unfocus();
            }
        }

    }


}
