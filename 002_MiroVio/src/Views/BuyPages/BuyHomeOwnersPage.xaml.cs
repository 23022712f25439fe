/*
 * Drives a Xamarin.Forms page for buying home cover and works with a BuyHomeViewModel held as the
 * binding context. Its constructors fill the form either from nothing, from a HomePremium quote or
 * from an INS_POLICY_HEAD policy record. The cover picker handler uses the cover code to decide
 * which value fields are enabled and which descriptions are shown. Checkbox handlers copy or clear
 * the user's details held in LocalCache, and leaving the building value field adds the entered
 * amounts into the total label.
 */
using System;

using Xamarin.Forms;
using MiroVio.ViewModels;

using Syncfusion.XForms.Buttons;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Services;
using Plugin.Settings.Abstractions;
using FluentValidation.Internal;
using Plugin.Connectivity;
using MiroVio.Models.Entities;
using MiroVio.Models.Lovs;
using System.Linq;
using MiroVio.Models.ProductModels;
using FluentValidation;

using Application = Xamarin.Forms.Application;
using Label = Xamarin.Forms.Label;
using Rg.Plugins.Popup.Extensions;

namespace MiroVio.Views.BuyPages
{
    public partial class BuyHomeOwnersPage : ContentPage
    {
        public BuyHomeOwnersPage()
        {
            InitializeComponent();
            // The view model is created before any control is touched, because SelectCurrency and
            // the policy constructor cast BindingContext to BuyHomeViewModel.
            BindingContext = new BuyHomeViewModel(this.Navigation);
            Utilities.Instance.iOSUIChange(UserDialogs: true, formFrame: FormFrame);
            // Each date control gets its own result from GetPolicyYears rather than sharing one
            // list between them.
            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();
            
        }

        public BuyHomeOwnersPage(HomePremium hp)
        {
            InitializeComponent();
            BindingContext = new BuyHomeViewModel(this.Navigation);

            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();

            // Fills the form from a quote; the cover code decides which of the building and
            // content fields are enabled and which one is marked not applicable.
            FullName.Text = hp.FULL_NAME;
            ContactNo.Text = hp.PHONE_NUMBER;
            Email.Text = hp.EMAIL;


            switch (hp.COVER_CODE)
            {
                case "HC01":
                    CoverPicker.SelectedItem = "Building";

                    ProductLabel.Text = "FP01";
                    CoverLabel.Text = "HC01";

                    // The "F" format gives fixed-point text, so 250000 becomes "250000.00" under a
                    // culture that uses two decimal digits.
                    BuildingValue.Text = hp.BUILDING_SI.ToString("F");
                    BuildingValue.IsEnabled = true;
                    BuildingLabel.Text = "BUILDING VALUE";

                    // Building-only cover blanks and disables the content field so the entry
                    // cannot send a content value.
                    ContentValue.Text = "";
                    ContentValue.IsEnabled = false;
                    ContentLabel.Text = "CONTENT VALUE - NOT APPLICABLE";
                    break;

                case "HC03":
                    CoverPicker.SelectedItem = "Content";

                    ProductLabel.Text = "FP01";
                    CoverLabel.Text = "HC03";

                    ContentValue.IsEnabled = true;
                    ContentLabel.Text = "CONTENT VALUE";
                    ContentValue.Text = hp.CONTENT_SI.ToString("F");

                    BuildingValue.Text = "";
                    BuildingValue.IsEnabled = false;
                    BuildingLabel.Text = "BUILDING VALUE - NOT APPLICABLE";
                    break;

                case "HC02":
                    CoverPicker.SelectedItem = "Building and Content";
                    ProductLabel.Text = "FP01";

                    // This HC03 is overwritten by the HC02 written further down in the same case,
                    // so only HC02 remains.
                    CoverLabel.Text = "HC03";

                    BuildingValue.Text = hp.BUILDING_SI.ToString("F");
                    BuildingValue.IsEnabled = true;
                    BuildingLabel.Text = "BUILDING VALUE";

                    ContentValue.Text = hp.CONTENT_SI.ToString("F");
                    ContentValue.IsEnabled = true;
                    ContentLabel.Text = "CONTENT VALUE";
                    CoverLabel.Text = "HC02";
                    ProductLabel.Text = "FP01";

                    break;
            }

            // Currency selection is deferred: SelectCurrency waits for the view model's currency
            // list, while the label is filled at once from the code.
            SelectCurrency(hp.CURRENCY_CODE);
            CurrencyLabel.Text = hp.CURRENCY_CODE;

            StartDate.SetDate(hp.START_DATE);
            EndDate.SetDate(hp.END_DATE);

            Utilities.Instance.iOSUIChange(UserDialogs: true, formFrame: FormFrame);
            // Clears the cached underwriting flag and quote once their values are on the form.
            LocalCache.Instance.ContinueUnderwriting = false;
            LocalCache.Instance.HomeQuote = null;

        }

        public BuyHomeOwnersPage(INS_POLICY_HEAD policy)
        {
            InitializeComponent();

            // The policy id is carried over only when PH_TXT_STATE is "P"; for any other state
            // POL_ID is null.
            BindingContext = new BuyHomeViewModel(this.Navigation);
            ((BuyHomeViewModel)BindingContext).HomePremium.POL_ID = policy.PH_TXT_STATE == "P" ? policy.PH_SYS_ID : (int?)null;

            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();

            FullName.Text = policy.PH_CUST_NAME;
            ContactNo.Text = policy.PH_CUST_PHONE;
            Email.Text = policy.PH_CUST_EMAIL;

            // Uses only the first home risk row; with no rows or a null list riskDetail is null
            // and the value fields below get null text.
            var riskDetail = policy.INS_HOME_RISK?.FirstOrDefault();

            switch (policy.PH_RSK_CODE)
            {
                case "HC01":
                    CoverPicker.SelectedItem = "Building";

                    ProductLabel.Text = "FP01";
                    CoverLabel.Text = "HC01";

                    BuildingValue.Text = riskDetail?.HR_BUILD_VAL?.ToString("F");
                    BuildingValue.IsEnabled = true;
                    BuildingLabel.Text = "BUILDING VALUE";

                    ContentValue.Text = "";
                    ContentValue.IsEnabled = false;
                    ContentLabel.Text = "CONTENT VALUE - NOT APPLICABLE";
                    break;

                case "HC03":
                    CoverPicker.SelectedItem = "Content";

                    ProductLabel.Text = "FP01";
                    CoverLabel.Text = "HC03";

                    ContentValue.IsEnabled = true;
                    ContentLabel.Text = "CONTENT VALUE";
                    ContentValue.Text = riskDetail?.HR_CONTENT_VAL?.ToString("F");

                    BuildingValue.Text = "";
                    BuildingValue.IsEnabled = false;
                    BuildingLabel.Text = "BUILDING VALUE - NOT APPLICABLE";
                    break;

                case "HC02":
                    CoverPicker.SelectedItem = "Building and Content";
                    ProductLabel.Text = "FP01";

                    CoverLabel.Text = "HC03";

                    BuildingValue.Text = riskDetail?.HR_BUILD_VAL?.ToString("F");
                    BuildingValue.IsEnabled = true;
                    BuildingLabel.Text = "BUILDING VALUE";

                    ContentValue.Text = riskDetail?.HR_CONTENT_VAL?.ToString("F");
                    ContentValue.IsEnabled = true;
                    ContentLabel.Text = "CONTENT VALUE";
                    CoverLabel.Text = "HC02";
                    ProductLabel.Text = "FP01";

                    break;
            }

            SelectCurrency(policy.PH_CUR_CODE);
            CurrencyLabel.Text = policy.PH_CUR_CODE;

            // Missing policy dates fall back to the current UTC time instead of being left unset.
            StartDate.SetDate(policy.PH_FROM_DATE ?? DateTime.UtcNow);
            EndDate.SetDate(policy.PH_TO_DATE ?? DateTime.UtcNow);

            Utilities.Instance.iOSUIChange(UserDialogs: true, formFrame: FormFrame);
        }

        public BuyHomeOwnersPage(HomePremium hp, PostReturnJson<HomePremiumReturnJson> gp)
        {
            // Fills only the contact fields, the dates and the currency label; the dates are set
            // to their date part, so times of day are dropped.
            InitializeComponent();
            FullName.Text = hp.FULL_NAME;
            ContactNo.Text = hp.PHONE_NUMBER;
            Email.Text = hp.EMAIL;

            StartDate.Date = hp.START_DATE.Date;
            EndDate.Date = hp.END_DATE.Date;
            CurrencyLabel.Text = hp.CURRENCY_CODE;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void BuyingCheckBox_StateChanged(object sender, StateChangedEventArgs e)
        {
            // Compares with true and false because IsChecked is nullable; a null state matches
            // neither branch and leaves the fields as they are.
            if (BuyingCheckBox.IsChecked == true)
            {

                // The opposite box is unchecked before the cached details are written, so any
                // clearing its handler does cannot wipe the values filled in next.
                BuyingCheckBoxNo.IsChecked = false;
                FullName.Text = LocalCache.Instance.FullName;
                ContactNo.Text = LocalCache.Instance.UserTel;
                Email.Text = LocalCache.Instance.UserEmail;
                Address.Text = LocalCache.Instance.PAddress;
            }
            else if (BuyingCheckBox.IsChecked == false)
            {
                // Unchecking this box clears the address as well as the contact fields.
                FullName.Text = string.Empty;
                ContactNo.Text = string.Empty;
                Email.Text = string.Empty;
                Address.Text = string.Empty;
            }
        }

        private void CoverPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Reads the cover code from the selected list item; the fields are reset from that
            // code and not from the item's position.
            var selectedCover = ((makelov)CoverPicker.SelectedItem).CODE;

            switch (selectedCover)
            {
                case "HC01":
                    // Each cover case starts with empty amount fields, so a value typed for the
                    // previous cover is not carried over.
                    BuildingValue.Text = "";

                    BuildingValue.IsEnabled = true;
                    BuildingLabel.Text = "BUILDING VALUE";

                    ContentValue.Text = "";
                    ContentValue.IsEnabled = false;
                    ContentLabel.Text = "CONTENT VALUE - NOT APPLICABLE";

                    // Public liability is enabled only for HC04 and HC05; the other codes blank
                    // and disable it.
                    PlLabel.Text = "PUBLIC LIABILITY - NOT APPLICABLE";
                    PlValue.IsEnabled = false;
                    PlValue.Text = "";
                    CoverLabel.Text = "HC01";
                    ProductLabel.Text = "FP01";

                    // The building description is shown for every listed cover, while the contents
                    // description and list are hidden only for HC01.
                    BuildingDescription.IsVisible = true;
                    ContentsDescription.IsVisible = false;
                    ContentsList.IsVisible = false;
                    break;
                case "HC03":
                    BuildingValue.Text = "";

                    BuildingValue.IsEnabled = false;
                    BuildingLabel.Text = "BUILDING VALUE - NOT APPLICABLE";

                    ContentValue.Text = "";
                    ContentValue.IsEnabled = true;
                    ContentLabel.Text = "CONTENT VALUE";

                    PlLabel.Text = "PUBLIC LIABILITY - NOT APPLICABLE";
                    PlValue.IsEnabled = false;
                    PlValue.Text = "";

                    CoverLabel.Text = "HC03";
                    ProductLabel.Text = "FP01";

                    BuildingDescription.IsVisible = true;
                    ContentsDescription.IsVisible = true;
                    ContentsList.IsVisible = true;
                    break;
                case "HC02":
                    BuildingValue.Text = "";

                    BuildingValue.IsEnabled = true;
                    BuildingLabel.Text = "BUILDING VALUE";

                    ContentValue.Text = "";
                    ContentValue.IsEnabled = true;
                    ContentLabel.Text = "CONTENT VALUE";

                    PlLabel.Text = "PUBLIC LIABILITY - NOT APPLICABLE";
                    PlValue.IsEnabled = false;
                    PlValue.Text = "";

                    CoverLabel.Text = "HC02";
                    ProductLabel.Text = "FP01";

                    BuildingDescription.IsVisible = true;
                    ContentsDescription.IsVisible = true;
                    ContentsList.IsVisible = true;
                    break;
                case "HC04":
                    BuildingValue.Text = "";

                    BuildingValue.IsEnabled = true;
                    BuildingLabel.Text = "BUILDING VALUE";

                    ContentValue.Text = "";
                    ContentValue.IsEnabled = true;
                    ContentLabel.Text = "CONTENT VALUE";

                    PlLabel.Text = "PUBLIC LIABILITY";
                    PlValue.IsEnabled = true;
                    PlValue.Text = "";


                    CoverLabel.Text = "HC04";
                    ProductLabel.Text = "FP01";

                    BuildingDescription.IsVisible = true;
                    ContentsDescription.IsVisible = true;
                    ContentsList.IsVisible = true;
                    break;
                case "HC05":
                    BuildingValue.Text = "";

                    BuildingValue.IsEnabled = true;
                    BuildingLabel.Text = "BUILDING VALUE";

                    ContentValue.Text = "";
                    ContentValue.IsEnabled = true;
                    ContentLabel.Text = "CONTENT VALUE";

                    PlLabel.Text = "PUBLIC LIABILITY";
                    PlValue.IsEnabled = true;
                    PlValue.Text = "";


                    CoverLabel.Text = "HC05";
                    ProductLabel.Text = "FP01";

                    BuildingDescription.IsVisible = true;
                    ContentsDescription.IsVisible = true;
                    ContentsList.IsVisible = true;
                    break;
            }

            // The total is cleared after every selection, including an unlisted code, because the
            // amount fields it was summed from may have been reset.
            TotalValue.Text = "";
        }


        // Selects the currency of this code once the view model's list has arrived.
        private void SelectCurrency(string code)
        {
            // The handler stays subscribed, so each later "Curren" change selects the item again;
            // if no item has this code, FirstOrDefault sets the selection to null.
            var viewModel = (BuyHomeViewModel)BindingContext;
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Curren")
                {
                    // Matches on CODE, so the currency list must hold items with that code before
                    // a match is possible.
                    CurrencyPicker.SelectedItem = viewModel.Curren.FirstOrDefault(c => c.CODE == code);
                }
            };
        }

        private void CurrencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {

            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            

            // SelectedIndex is -1 when nothing is selected; the check keeps the ItemsSource lookup
            // from using a negative index.
            if (CurrencyPicker.SelectedIndex != -1)
            {
                var selectedItem = (makelov)picker.ItemsSource[selectedIndex];
                // The label shows the currency code, not the display text of the picked item.
                CurrencyLabel.Text = selectedItem.CODE;
            }

        }

        private async void Terms_Tapped(object sender, EventArgs e)
        {
            // Opens the terms as a popup on the page's navigation stack with animation turned on.
            await Navigation.PushPopupAsync(new TermsAndConditionsPage(),true);
        }

        private void BuyingCheckBoxNo_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (BuyingCheckBoxNo.IsChecked == true)
            {
                // Checking "no" clears the contact fields before unchecking the "yes" box; the
                // address is left untouched here.
                FullName.Text = string.Empty;
                ContactNo.Text = string.Empty;
                Email.Text = string.Empty;
                BuyingCheckBox.IsChecked = false;
            }
            else if (BuyingCheckBoxNo.IsChecked == false)
            {
                // Unchecking "no" clears the same three fields, so both states leave name, phone
                // and email empty.
                FullName.Text = string.Empty;
                ContactNo.Text = string.Empty;
                Email.Text = string.Empty;
            }
        }

        private void BuildingValue_Unfocused(object sender, FocusEventArgs e)
        {
            // The three amounts are summed on leaving the field, and text that fails to parse adds
            // zero; building "100000", content "" and liability "abc" give "100000.00".
            decimal total = 0;
            decimal.TryParse(BuildingValue.Text, out decimal building);
            decimal.TryParse(ContentValue.Text, out decimal contentVal);
            decimal plVal = default(decimal);
            // A disabled or blank public liability field also parses to zero, so covers without
            // liability add nothing for it.
            decimal.TryParse(PlValue.Text, out plVal);
            // TryParse rejects text beyond the decimal range, but adding three very large accepted
            // values can still overflow and throw.
            total = building + contentVal + plVal;

            // The sum is written back with the same "F" fixed-point format that the constructors
            // use for the amounts.
            TotalValue.Text = total.ToString("F");
        }
    }
}
