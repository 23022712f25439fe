/*
 * Builds the motor-insurance purchase form, either blank or prefilled from an existing
 * MotorPremium record. Both constructors create the XAML controls, bind a new BuyMotorViewModel to
 * the page's Navigation, and load the year lists into the year pickers and date controls before
 * any value is selected. The prefilling constructor reads the user channel, ProductAgentCode and
 * AgencyCode from the shared LocalCache to decide whether to copy the record's fields into the
 * controls or call NotAllowed instead. Afterwards it clears ProductAgentCode (in the branches that
 * read it) and the cached quote state, then shows a toast asking the user to finish the form.
 */
using System;
using Acr.UserDialogs;
using FluentValidation.Results;
using MiroVio.Models.ProductModels;
using MiroVio.ViewModels;
using RestSharp;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.BuyPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyMotorPage
    {
        /// <summary>
        /// Blank form: every field starts empty and only the picker and date year lists are loaded.
        /// </summary>
        public BuyMotorPage()
        {
            InitializeComponent();
            // The view model gets the page's Navigation, so it is created after
            // InitializeComponent and before the constructor returns.
            BindingContext = new BuyMotorViewModel(Navigation);

            // Here the call comes before the lists are filled. The prefilling constructor makes
            // the same call only after all fields are set.
            Utilities.Instance.iOSUIChange(true, null, FormFrame);
           
            //Adding Comprehensive Motor Manufactured and registered year
            ManYearPicker.ItemsSource = Utilities.GetManufactureYears();
            // The manufacture-year and registration-year pickers draw from the same helper, so
            // both offer the same range of years.
            RegYearPicker.ItemsSource = Utilities.GetManufactureYears();

            // Policy start and end dates share one year range from GetPolicyYears. Date of birth
            // uses its own range from GetDobYears.
            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();

            Dob.YearItemsSource = Utilities.GetDobYears();
        }

        /// <summary>
        /// Prefilled form built from a MotorPremium record. mp is read in most branches, so it must
        /// not be null unless the channel falls outside every listed value while ProductAgentCode
        /// is set. Year lists are loaded first because a Picker matches SelectedItem against its
        /// items, and a year set before the list exists would not be selected.
        /// </summary>
        public BuyMotorPage(MotorPremium mp)
        {
            InitializeComponent();
            BindingContext = new BuyMotorViewModel(Navigation);

            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();
            // These assignments must stay ahead of the StartDate, EndDate and Dob values set
            // further down, so the controls already know their year ranges.
            Dob.YearItemsSource = Utilities.GetDobYears();

            //Adding Comprehensive Motor Manufactured
            ManYearPicker.ItemsSource = Utilities.GetManufactureYears();
            // Filled before the ManYearPicker and RegYearPicker selections below. Those selections
            // only take effect when mp's year equals an entry of this list.
            RegYearPicker.ItemsSource = Utilities.GetManufactureYears();

            // The transaction-document fields are shown for the AGT and ADM channels whatever
            // happens to the agent-code checks below.
            if (LocalCache.Instance.UserChannel == "AGT" || LocalCache.Instance.UserChannel == "ADM")
            {
                //Transaction Documents
                CoverNote.IsVisible = true;
                StickerNo.IsVisible = true;
            }

            // A non-empty ProductAgentCode sends control through the channel checks. An empty one
            // prefills unconditionally in the final else branch.
            if (!string.IsNullOrEmpty(LocalCache.Instance.ProductAgentCode))
            {
                // AGT and BRKR users may prefill only records whose ProductAgentCode equals their
                // own AgencyCode. Any other match sends them to NotAllowed.
                if (LocalCache.Instance.UserChannel == "AGT" || LocalCache.Instance.UserChannel == "BRKR")
                {
                    //Application Blocked For Other Agents Revised for Brokers and Agents
                    if (LocalCache.Instance.AgencyCode == LocalCache.Instance.ProductAgentCode)
                    {
                        // Contact details are copied as they stand. A null field leaves the entry
                        // empty.
                        FullName.Text = mp.FULL_NAME;
                        ContactNo.Text = mp.PHONE_NO;
                        Email.Text = mp.EMAIL;
                        // Each code maps to a display name and its code. For example, "MP02"
                        // selects "MOTOR THIRD PARTY ONLY" and writes "MP02" into ProductLabel.
                        // The Title gets the same text so the picker shows it even if no item
                        // equals the string.
                        switch (mp.PRODUCT)
                        {
                            case "MP01":
                                ProductPicker.SelectedItem = "MOTOR COMPREHENSIVE";
                                ProductPicker.Title = "MOTOR COMPREHENSIVE";
                                // The label keeps the raw product code beside the picker's display
                                // name, so both must be changed together when a product is added.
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
                            // An unknown or null product code leaves the picker, its title and the
                            // label unchanged.
                            default:
                                break;
                        }

                        //Risk Type
                        switch (mp.RISK_TYPE)
                        {
                            // Risk-type codes MR001 to MR006 map one-to-one to usage names, and
                            // UsageLabel keeps the code. Any other value leaves the usage controls
                            // untouched.
                            case "MR001":
                                UsagePicker.SelectedItem = "PRIVATE INDIVIDUAL";
                                UsagePicker.Title = "PRIVATE INDIVIDUAL";
                                UsageLabel.Text = "MR001";
                                break;
                            case "MR002":
                                UsagePicker.SelectedItem = "PRIVATE COMPANY";
                                UsagePicker.Title = "PRIVATE COMPANY";
                                UsageLabel.Text = "MR002";
                                break;
                            case "MR003":
                                UsagePicker.SelectedItem = "COMMERCIAL";
                                UsagePicker.Title = "COMMERCIAL";
                                UsageLabel.Text = "MR003";
                                break;
                            case "MR004":
                                UsagePicker.SelectedItem = "GENERAL CARTAGE";
                                UsagePicker.Title = "GENERAL CARTAGE";
                                UsageLabel.Text = "MR004";
                                break;
                            case "MR005":
                                UsagePicker.SelectedItem = "OWN GOODS";
                                UsagePicker.Title = "OWN GOODS";
                                UsageLabel.Text = "MR005";
                                break;
                            case "MR006":
                                UsagePicker.SelectedItem = "TAXI";
                                UsagePicker.Title = "TAXI";
                                UsageLabel.Text = "MR006";
                                break;
                            default:

                                break;
                        }

                        //Currency
                        switch (mp.CURRENCY)
                        {
                            // Only GHS and USD are recognised. For example, "USD" shows "US
                            // DOLLARS" and stores "USD" in CurrencyLabel.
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
                            default:

                                break;
                        }

                        //Cubic Capacity
                        switch (mp.CUBIC_CAPCITY)
                        {
                            // The engine-size band code picks its bracket text. For example, "CC2"
                            // selects "(Between 1600 and 2000)" and CcLabel keeps "CC2".
                            case "CC1":
                                CcPicker.SelectedItem = "(Less than 1600)";
                                CcPicker.Title = "(Less than 1600)";
                                CcLabel.Text = "CC1";
                                break;
                            case "CC2":
                                CcPicker.SelectedItem = "(Between 1600 and 2000)";
                                CcPicker.Title = "(Between 1600 and 2000)";
                                CcLabel.Text = "CC2";
                                break;
                            case "CC3":
                                CcPicker.SelectedItem = "(Above 2000)";
                                CcPicker.Title = "(Above 2000)";
                                CcLabel.Text = "CC3";
                                break;
                            default:

                                break;
                        }
                        // The numeric value is turned into text with the current culture's
                        // ToString formatting, so separators follow the device settings.
                        VehicleValue.Text = mp.VEHICAL_VAL.ToString();
                        // In the two agent-code branches the dates are assigned through the Date
                        // property. The branch with no agent code uses SetDate instead.
                        StartDate.Date = mp.START_DATE;
                        EndDate.Date = mp.END_DATE;

                        // The manufacture year goes into both SelectedItem and Title, so the year
                        // shows even when it is not in the year list. The registration year on the
                        // next line sets only SelectedItem.
                        ManYearPicker.SelectedItem = mp.YEAR_MANUFACTURE;
                        ManYearPicker.Title = mp.YEAR_MANUFACTURE;
                        RegYearPicker.SelectedItem = mp.REGISTRATION_YEAR;

                        // Seating capacity is numeric and converted to text for the entry field.
                        SeatingCapacity.Text = mp.SEATING_CAPACITY.ToString();

                        //Vehicle License No
                        RegNo.Text = mp.REGISTRATION_NUMBER;

                        //Buy Back Excess
                        switch (mp.BUY_BACK_EXCESS)
                        {
                            // "Y" ticks the buy-back-excess box and "N" clears it. ExcessYN
                            // mirrors the choice as a letter. Any other value leaves both as they
                            // were.
                            case "Y":
                                Excess.IsChecked = true;
                                ExcessYN.Text = "Y";
                                break;
                            case "N":
                                Excess.IsChecked = false;
                                ExcessYN.Text = "N";
                                break;
                            default:

                                break;
                        }

                        //Additional TPPD 
                        switch (mp.ADDITIONAL_TTPD_YN)
                        {
                            // "Y" ticks the box, enables the amount entry and fills it. For
                            // example, ADDITIONAL_TTPD 5000 gives the text "5000".
                            case "Y":
                                Extra.IsChecked = true;
                                AddTppdYN.Text = "Y";
                                AddTppd.IsEnabled = true;
                                AddTppd.Text = mp.ADDITIONAL_TTPD.ToString();
                                break;
                            case "N":
                                Extra.IsChecked = false;
                                // "N" disables the amount entry so no figure can be typed while
                                // the option is off.
                                AddTppd.IsEnabled = false;
                                AddTppdYN.Text = "N";
                                // Only this branch also blanks the amount text. The other two
                                // branches leave it unchanged on "N".
                                AddTppd.Text = string.Empty;
                                break;
                            default:

                                break;
                        }
                        // ProductAgentCode is cleared once it has been used, so a later page built
                        // from the same cache does not repeat the agency check.
                        LocalCache.Instance.ProductAgentCode = "";
                    }
                    else
                    {
                        // A mismatched agency hands only the registration number to NotAllowed and
                        // leaves the form empty. The code is still cleared, so the block applies
                        // to this page only.
                        NotAllowed(mp.REGISTRATION_NUMBER);
                        LocalCache.Instance.ProductAgentCode = "";
                    }
                }
                else if (LocalCache.Instance.UserChannel == "CUST" || LocalCache.Instance.UserChannel == "ADM" || LocalCache.Instance.UserChannel == "USR")
                {
                    // CUST, ADM and USR users get the record prefilled without the agency
                    // comparison. Channels outside AGT, BRKR, CUST, ADM and USR skip prefilling
                    // and keep ProductAgentCode in the cache.
                    FullName.Text = mp.FULL_NAME;
                    ContactNo.Text = mp.PHONE_NO;
                    Email.Text = mp.EMAIL;
                    switch (mp.PRODUCT)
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
                        default:
                            break;
                    }

                    //Risk Type
                    switch (mp.RISK_TYPE)
                    {
                        case "MR001":
                            UsagePicker.SelectedItem = "PRIVATE INDIVIDUAL";
                            UsagePicker.Title = "PRIVATE INDIVIDUAL";
                            UsageLabel.Text = "MR001";
                            break;
                        case "MR002":
                            UsagePicker.SelectedItem = "PRIVATE COMPANY";
                            UsagePicker.Title = "PRIVATE COMPANY";
                            UsageLabel.Text = "MR002";
                            break;
                        case "MR003":
                            UsagePicker.SelectedItem = "COMMERCIAL";
                            UsagePicker.Title = "COMMERCIAL";
                            UsageLabel.Text = "MR003";
                            break;
                        case "MR004":
                            UsagePicker.SelectedItem = "GENERAL CARTAGE";
                            UsagePicker.Title = "GENERAL CARTAGE";
                            UsageLabel.Text = "MR004";
                            break;
                        case "MR005":
                            UsagePicker.SelectedItem = "OWN GOODS";
                            UsagePicker.Title = "OWN GOODS";
                            UsageLabel.Text = "MR005";
                            break;
                        case "MR006":
                            UsagePicker.SelectedItem = "TAXI";
                            UsagePicker.Title = "TAXI";
                            UsageLabel.Text = "MR006";
                            break;
                        default:

                            break;
                    }

                    //Currency
                    switch (mp.CURRENCY)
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
                        default:

                            break;
                    }

                    //Cubic Capacity
                    switch (mp.CUBIC_CAPCITY)
                    {
                        case "CC1":
                            CcPicker.SelectedItem = "(Less than 1600)";
                            CcPicker.Title = "(Less than 1600)";
                            CcLabel.Text = "CC1";
                            break;
                        case "CC2":
                            CcPicker.SelectedItem = "(Between 1600 and 2000)";
                            CcPicker.Title = "(Between 1600 and 2000)";
                            CcLabel.Text = "CC2";
                            break;
                        case "CC3":
                            CcPicker.SelectedItem = "(Above 2000)";
                            CcPicker.Title = "(Above 2000)";
                            CcLabel.Text = "CC3";
                            break;
                        default:

                            break;
                    }
                    // Same field copying as the agent branch above, so a new field has to be added
                    // in all three prefill blocks to stay consistent.
                    VehicleValue.Text = mp.VEHICAL_VAL.ToString();
                    StartDate.Date = mp.START_DATE;
                    EndDate.Date = mp.END_DATE;

                    ManYearPicker.SelectedItem = mp.YEAR_MANUFACTURE;
                    ManYearPicker.Title = mp.YEAR_MANUFACTURE;
                    RegYearPicker.SelectedItem = mp.REGISTRATION_YEAR;

                    SeatingCapacity.Text = mp.SEATING_CAPACITY.ToString();

                    //Vehicle License No
                    RegNo.Text = mp.REGISTRATION_NUMBER;

                    //Buy Back Excess
                    switch (mp.BUY_BACK_EXCESS)
                    {
                        case "Y":
                            Excess.IsChecked = true;
                            ExcessYN.Text = "Y";
                            break;
                        case "N":
                            Excess.IsChecked = false;
                            ExcessYN.Text = "N";
                            break;
                        default:

                            break;
                    }

                    //Additional TPPD 
                    switch (mp.ADDITIONAL_TTPD_YN)
                    {
                        case "Y":
                            Extra.IsChecked = true;
                            AddTppdYN.Text = "Y";
                            AddTppd.IsEnabled = true;
                            AddTppd.Text = mp.ADDITIONAL_TTPD.ToString();
                            break;
                        // Here "N" disables the entry and sets the flag but leaves any existing
                        // amount text in place.
                        case "N":
                            Extra.IsChecked = false;
                            AddTppd.IsEnabled = false;
                            AddTppdYN.Text = "N";
                            break;
                        default:

                            break;
                    }
                    // Cleared after a successful prefill for the same reason as in the agent
                    // branch.
                    LocalCache.Instance.ProductAgentCode = "";
                }
            }
            else
            {
                // With no agent code in the cache, the record is copied for every channel without
                // any agency or channel check. Nothing is cleared afterwards because the code is
                // already empty.
                FullName.Text = mp.FULL_NAME;
                ContactNo.Text = mp.PHONE_NO;
                Email.Text = mp.EMAIL;
                switch (mp.PRODUCT)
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
                    default:
                        break;
                }

                //Risk Type
                switch (mp.RISK_TYPE)
                {
                    case "MR001":
                        UsagePicker.SelectedItem = "PRIVATE INDIVIDUAL";
                        UsagePicker.Title = "PRIVATE INDIVIDUAL";
                        UsageLabel.Text = "MR001";
                        break;
                    case "MR002":
                        UsagePicker.SelectedItem = "PRIVATE COMPANY";
                        UsagePicker.Title = "PRIVATE COMPANY";
                        UsageLabel.Text = "MR002";
                        break;
                    case "MR003":
                        UsagePicker.SelectedItem = "COMMERCIAL";
                        UsagePicker.Title = "COMMERCIAL";
                        UsageLabel.Text = "MR003";
                        break;
                    case "MR004":
                        UsagePicker.SelectedItem = "GENERAL CARTAGE";
                        UsagePicker.Title = "GENERAL CARTAGE";
                        UsageLabel.Text = "MR004";
                        break;
                    case "MR005":
                        UsagePicker.SelectedItem = "OWN GOODS";
                        UsagePicker.Title = "OWN GOODS";
                        UsageLabel.Text = "MR005";
                        break;
                    case "MR006":
                        UsagePicker.SelectedItem = "TAXI";
                        UsagePicker.Title = "TAXI";
                        UsageLabel.Text = "MR006";
                        break;
                    default:

                        break;
                }

                //Currency
                switch (mp.CURRENCY)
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
                    default:

                        break;
                }

                //Cubic Capacity
                switch (mp.CUBIC_CAPCITY)
                {
                    case "CC1":
                        CcPicker.SelectedItem = "(Less than 1600)";
                        CcPicker.Title = "(Less than 1600)";
                        CcLabel.Text = "CC1";
                        break;
                    case "CC2":
                        CcPicker.SelectedItem = "(Between 1600 and 2000)";
                        CcPicker.Title = "(Between 1600 and 2000)";
                        CcLabel.Text = "CC2";
                        break;
                    case "CC3":
                        CcPicker.SelectedItem = "(Above 2000)";
                        CcPicker.Title = "(Above 2000)";
                        CcLabel.Text = "CC3";
                        break;
                    default:

                        break;
                }
                VehicleValue.Text = mp.VEHICAL_VAL.ToString();
                // This branch sets the dates through SetDate instead of assigning Date.
                StartDate.SetDate(mp.START_DATE);
                EndDate.SetDate(mp.END_DATE);

                // As in the other branches, the manufacture year sets both selection and title.
                ManYearPicker.SelectedItem = mp.YEAR_MANUFACTURE;
                ManYearPicker.Title = mp.YEAR_MANUFACTURE;

                SeatingCapacity.Text = mp.SEATING_CAPACITY.ToString();

                //Vehicle License No
                RegNo.Text = mp.REGISTRATION_NUMBER;

                //Registration year
                RegYearPicker.SelectedItem = mp.REGISTRATION_YEAR;

                //Buy Back Excess
                switch (mp.BUY_BACK_EXCESS)
                {
                    // Same Y/N handling as above. A value other than "Y" or "N" leaves the
                    // checkbox and its letter untouched.
                    case "Y":
                        Excess.IsChecked = true;
                        ExcessYN.Text = "Y";
                        break;
                    case "N":
                        Excess.IsChecked = false;
                        ExcessYN.Text = "N";
                        break;
                    default:

                        break;
                }

                //Additional TPPD 
                switch (mp.ADDITIONAL_TTPD_YN)
                {
                    case "Y":
                        Extra.IsChecked = true;
                        AddTppdYN.Text = "Y";
                        AddTppd.IsEnabled = true;
                        AddTppd.Text = mp.ADDITIONAL_TTPD.ToString();
                        break;
                    // "N" turns the option off and disables the amount entry without blanking its
                    // text.
                    case "N":
                        Extra.IsChecked = false;
                        AddTppd.IsEnabled = false;
                        AddTppdYN.Text = "N";
                        break;
                    default:

                        break;
                }
            }
            // Runs after every branch, including the NotAllowed path, with the same arguments as
            // in the blank constructor.
            Utilities.Instance.iOSUIChange(true, null, FormFrame);

            //For Renewal
            LocalCache.Instance.ContinueUnderwriting = false;
            // Together with the line above, this resets the cached quote state so the purchase
            // started from this page does not reuse a previous quote or underwriting step.
            LocalCache.Instance.MotorQuote = null;
            // The toast stays on screen for 3.5 seconds and appears whichever branch ran, even
            // when the form was left empty.
            UserDialogs.Instance.Toast("Complete the form to continue your purchase", TimeSpan.FromSeconds(3.5));
        }
    }
}
