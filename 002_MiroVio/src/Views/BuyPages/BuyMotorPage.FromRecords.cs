/*
 * Pre-fills a motor insurance purchase form from one of three existing records: a renewal premium,
 * a stored policy head with its first motor risk row, or a quote header with its first motor quote
 * row. Each constructor builds the form with InitializeComponent, binds a new BuyMotorViewModel to
 * the page's Navigation, and fills the year lists from Utilities. It then copies customer and
 * vehicle fields into the controls. Stored codes for engine capacity, product, usage and currency
 * are translated into picker display text, while the raw code goes into a companion label. The
 * renewal path also checks the user channel from LocalCache and derives new cover dates from the
 * old end date.
 */
using System;
using System.Globalization;
using System.Linq;
using MiroVio.Models;
using MiroVio.Models.Entities;
using MiroVio.ViewModels;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;

namespace MiroVio.Views.BuyPages
{
    public partial class BuyMotorPage : ContentPage
    {
        /// <summary>
        /// Opens a renewal form. What gets filled depends on LocalCache.Instance.UserChannel: AGT
        /// and BRKR users are limited to records of their own agency, while CUST, ADM and USR users
        /// get every field, including chassis, make, registration year and cover dates. For any
        /// other channel, or when no renewal record with a positive EP_SYS_ID is given, the page
        /// opens empty. GetRisks and the iOS layout adjustment still run at the end of every path.
        /// </summary>
        public BuyMotorPage(RenewMotorPremium renewPremium)
        {
            InitializeComponent();
            BindingContext = new BuyMotorViewModel(Navigation);
            // The year lists are filled before the prefill below sets SelectedItem and SetDate on
            // the same controls, so the renewal values are applied to pickers that already hold
            // their choices.
            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();
            Dob.YearItemsSource = Utilities.GetDobYears();

            ManYearPicker.ItemsSource = Utilities.GetManufactureYears();
            RegYearPicker.ItemsSource = Utilities.GetManufactureYears();


            // Agents and brokers take this branch. Their prefill is narrower than the customer
            // branch below: it sets no registration year, chassis, make or cover dates.
            if (LocalCache.Instance.UserChannel == "AGT" || LocalCache.Instance.UserChannel == "BRKR"
            )
            {
                // A null renewPremium passes this test, so the else branch is reached only with a
                // real record whose agency code differs from the cached one. That is why
                // NotAllowed can safely read EP_VEH_REG_NO there.
                if (renewPremium == null || LocalCache.Instance.AgencyCode == renewPremium.EP_AGENCY_CODE)
                {
                    // A record with EP_SYS_ID of zero or less is treated as no renewal, and the
                    // form is left blank.
                    if (renewPremium != null && renewPremium.EP_SYS_ID > 0)
                    {
                        FullName.Text = renewPremium.EP_FULLNAME;
                        ContactNo.Text = renewPremium.EP_PHONE;
                        Email.Text = renewPremium.EP_EMAIL;
                        // VehicleValue is made visible here because it now carries a copied
                        // amount.
                        VehicleValue.Text = renewPremium.EP_VEHICLE_VALUE.ToString();
                        VehicleValue.IsVisible = true;
                        SeatingCapacity.Text = renewPremium.EP_NO_SEATS.ToString();
                        RegNo.Text = renewPremium.EP_VEH_REG_NO;

                        // Any positive extra third-party property damage amount ticks the Extra
                        // box and writes "Y" to the companion label. Zero or a negative amount
                        // clears both the box and the amount text and writes "N".
                        if (renewPremium.EP_EXTRA_TPPD_AMOUNT > 0)
                        {
                            Extra.IsChecked = true;
                            AddTppd.Text = renewPremium.EP_EXTRA_TPPD_AMOUNT.ToString();
                            AddTppdYN.Text = "Y";
                        }
                        else
                        {
                            Extra.IsChecked = false;
                            AddTppd.Text = string.Empty;
                            AddTppdYN.Text = "N";
                        }

                        // Only an exact "Y" ticks Excess. Every other value, including null, gives
                        // "N".
                        if (renewPremium.EP_EXCESS == "Y")
                        {
                            Excess.IsChecked = true;
                            ExcessYN.Text = "Y";
                        }
                        else
                        {
                            ExcessYN.Text = "N";
                            Excess.IsChecked = false;
                        }

                        // The manufacture year is used both as the selection and as the picker
                        // title, so the text shows even if the selection finds no match in the
                        // list.
                        ManYearPicker.SelectedItem = renewPremium.EP_YEAR_MANUF;
                        ManYearPicker.Title = renewPremium.EP_YEAR_MANUF;


                        // Each known code sets the picker selection, its title and the label that
                        // keeps the code. A code outside CC1–CC3 matches no case, and all three
                        // controls keep their defaults.
                        switch (renewPremium.EP_CC)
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
                        }

                        // Policy type codes MP01–MP03 map to product names in the same selection,
                        // title and label pattern. Unknown codes leave the product controls
                        // unchanged.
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

                        // Usage codes MR001–MR006 map to usage names. For example, "MR006" selects
                        // "TAXI" and puts "MR006" in UsageLabel.
                        switch (renewPremium.EP_VEH_USAGE)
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
                        }

                        // This branch takes the currency from EP_CUR_CODE. Only GHS and USD are
                        // recognised.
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
                    }
                }
                else
                {
                    // Reached only for a non-null record from a different agency, so the page
                    // stays unfilled apart from this call.
                    NotAllowed(renewPremium.EP_VEH_REG_NO);
                }
            } else if (LocalCache.Instance.UserChannel == "CUST" ||
                LocalCache.Instance.UserChannel == "ADM" || LocalCache.Instance.UserChannel == "USR"
            )
            {
                // Customer, admin and user channels get no agency check. Any record with a
                // positive EP_SYS_ID is copied in full.
                if (renewPremium != null && renewPremium.EP_SYS_ID > 0)
                {
                    FullName.Text = renewPremium.EP_FULLNAME;
                    ContactNo.Text = renewPremium.EP_PHONE;
                    Email.Text = renewPremium.EP_EMAIL;
                    VehicleValue.Text = renewPremium.EP_VEHICLE_VALUE.ToString();
                    VehicleValue.IsVisible = true;
                    SeatingCapacity.Text = renewPremium.EP_NO_SEATS.ToString();
                    RegNo.Text = renewPremium.EP_VEH_REG_NO;

                    if (renewPremium.EP_EXTRA_TPPD_AMOUNT > 0)
                    {
                        Extra.IsChecked = true;
                        AddTppd.Text = renewPremium.EP_EXTRA_TPPD_AMOUNT.ToString();
                        AddTppdYN.Text = "Y";
                    }
                    else
                    {
                        Extra.IsChecked = false;
                        // In this branch, an amount of zero or less sets "N" and unticks Extra,
                        // but the AddTppd text is not touched.
                        AddTppdYN.Text = "N";
                    }

                    if (renewPremium.EP_EXCESS == "Y")
                    {
                        Excess.IsChecked = true;
                        ExcessYN.Text = "Y";
                    }
                    else
                    {
                        ExcessYN.Text = "N";
                        Excess.IsChecked = false;
                    }

                    ManYearPicker.SelectedItem = renewPremium.EP_YEAR_MANUF;

                    // The registration year is inferred from the last two characters of the
                    // registration number. For a number ending in "19", the loop selects the list
                    // item ending in "19", such as "2019". The loop does not stop at the first
                    // match, so if several items share those two characters, the last one wins.
                    var yearPart = renewPremium.EP_VEH_REG_NO.Substring(renewPremium.EP_VEH_REG_NO.Length - 2);
                    foreach (var year in RegYearPicker.Items)
                        if (year.Substring(year.Length - 2) == yearPart)
                            RegYearPicker.SelectedItem = year;
                    switch (renewPremium.EP_CC)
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

                    // This branch reads the currency from EP_CURRENCY rather than EP_CUR_CODE,
                    // again recognising only GHS and USD.
                    switch (renewPremium.EP_CURRENCY)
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

                    // Chassis and make are copied only for these channels.
                    Chassis.Text = renewPremium.EP_CHASSIS;
                    VehicleMake.Text = renewPremium.EP_MAKE;
                    var dtEp = renewPremium.EP_END_DATE;
                    // Keeps only the text before the first space, dropping a trailing time part,
                    // so that "MM/dd/yyyy hh:mm:ss" becomes "MM/dd/yyyy". If there is no space,
                    // IndexOf returns -1, Remove(0) yields an empty string, and neither parse
                    // below succeeds.
                    var chdate = dtEp.Remove(dtEp.IndexOf(' ') + 1).Trim();
                    // A parameterless DateTime is DateTime.MinValue. If neither format below
                    // parses, this value stays in place and counts as already past, so the cover
                    // starts today.
                    var existingChecker = new DateTime();

                    // Tries "MM/dd/yyyy" first, then "M/dd/yyyy" (the same pattern with its first
                    // character removed), which accepts a one-digit month. A one-digit day matches
                    // neither pattern.
                    var format = "MM/dd/yyyy";
                    if (DateTime.TryParseExact(chdate, format, CultureInfo.InvariantCulture, DateTimeStyles.None,
                        out var outResult)) existingChecker = DateTime.ParseExact(chdate, format, CultureInfo.InvariantCulture);
                    else if (DateTime.TryParseExact(chdate, format.Remove(0, 1), CultureInfo.InvariantCulture, DateTimeStyles.None,
                        out outResult)) existingChecker = DateTime.ParseExact(chdate, format.Remove(0, 1), CultureInfo.InvariantCulture);
                    // An old end date before the current UTC time means the previous cover has
                    // lapsed, so the new cover starts now. Otherwise it starts on the old end
                    // date. In both cases the end date is one year on, minus one day. For example,
                    // a start on the 10th ends on the 9th of the same month a year later.
                    if (existingChecker < DateTime.UtcNow)
                    {
                        StartDate.SetDate(DateTime.Now);
                        EndDate.SetDate(DateTime.Now.AddYears(1).Subtract(TimeSpan.FromDays(1)));
                    }
                    else
                    {
                        StartDate.SetDate(existingChecker);
                        EndDate.SetDate(existingChecker.AddYears(1).Subtract(TimeSpan.FromDays(1)));
                    }
                }
            }

            // Runs after every channel branch, whether or not anything was prefilled.
            GetRisks();
            Utilities.Instance.iOSUIChange(true, null, FormFrame);
        }

        /// <summary>
        /// Opens the form from a stored policy head and its first motor risk row. It covers more
        /// fields than the quote constructor: address, body type, model, date of birth and, for
        /// some channels, sticker and cover note.
        /// </summary>
        public BuyMotorPage(INS_POLICY_HEAD policy)
        {
            InitializeComponent();
            BindingContext = new BuyMotorViewModel(Navigation);
            ((BuyMotorViewModel)BindingContext).MotorPremium.POL_ID = policy.PH_TXT_STATE == "P" ? policy.PH_SYS_ID : (int?)null;
            Utilities.Instance.iOSUIChange(true, null, FormFrame);

            FullName.Text = policy.PH_CUST_NAME;
            ContactNo.Text = policy.PH_CUST_PHONE;
            Email.Text = policy.PH_CUST_EMAIL;
            Address.Text = policy.PH_ADDRESS;

            // The lists are filled before any picker selection or SetDate below, as in the renewal
            // constructor.
            ManYearPicker.ItemsSource = Utilities.GetManufactureYears();
            RegYearPicker.ItemsSource = Utilities.GetManufactureYears();
            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();
            Dob.YearItemsSource = Utilities.GetDobYears();


            switch (policy.PH_PRD_CODE)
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

            switch (policy.PH_RSK_CODE)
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
                
            }

            switch (policy.PH_CUR_CODE)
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

            // Only the first motor risk row is used. With no rows, or a null collection,
            // motorDetails is null. Every switch below then matches no case, and the
            // null-conditional reads give null text or selections.
            var motorDetails = policy.INS_MOTOR_RISK?.FirstOrDefault();

            switch (motorDetails?.MR_CC)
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
            }

            VehicleValue.Text = policy.PH_SI.ToString();
            // Missing policy dates fall back to the current local time for both start and end, so
            // a record with neither date shows the same day twice.
            StartDate.SetDate(policy.PH_FROM_DATE ?? DateTime.Now);
            EndDate.SetDate(policy.PH_TO_DATE ?? DateTime.Now);
            // A missing date of birth, including the case with no risk row, falls back to the
            // current UTC time.
            Dob.SetDate(motorDetails?.MR_DOB ?? DateTime.UtcNow);
            ManYearPicker.SelectedItem = motorDetails?.MR_MANUF_YEAR;
            // With no risk row, the null-conditional makes this whole expression null instead of
            // the text of a seat count.
            SeatingCapacity.Text = motorDetails?.MR_NO_SEATS.ToString();
            RegNo.Text = motorDetails?.MR_REG_NO;

            // The buy-back flag drives the Excess box. Only "Y" and "N" change it, and any other
            // value or a missing row leaves the box as the layout set it.
            switch (motorDetails?.MR_BUY_BCK)
            {
                case "Y":
                    Excess.IsChecked = true;
                    ExcessYN.Text = "Y";
                    break;
                case "N":
                    Excess.IsChecked = false;
                    ExcessYN.Text = "N";
                    break;
            }

            // For "Y", the extra third-party amount field is enabled and filled. For "N", it is
            // disabled and its text is left alone. Any other value changes none of these controls.
            switch (motorDetails?.MR_ADD_TPPD_YN)
            {
                case "Y":
                    Extra.IsChecked = true;
                    AddTppdYN.Text = "Y";
                    AddTppd.IsEnabled = true;
                    AddTppd.Text = motorDetails == null ? null : motorDetails.MR_ADD_TPPD.ToString();
                    break;
                case "N":
                    Extra.IsChecked = false;
                    AddTppd.IsEnabled = false;
                    AddTppdYN.Text = "N";
                    break;
            }

            VehicleModel.Text = motorDetails?.MR_MODEL;
            VehicleMake.Text = motorDetails?.MR_MAKE;
            // The body type is written to the label, the picker title and the picker selection, so
            // it shows even if the value is not among the picker's items.
            BodyTypeLabel.Text = motorDetails?.MR_BODY_TYPE;
            BodyTypePicker.Title = motorDetails?.MR_BODY_TYPE;
            BodyTypePicker.SelectedItem = motorDetails?.MR_BODY_TYPE;

            // Only agent and admin channels see and get sticker and cover note numbers. This set
            // differs from the renewal constructor's grouping, where brokers go with agents.
            if (LocalCache.Instance.UserChannel == "AGT" || LocalCache.Instance.UserChannel == "ADM")
            {
                StickerEntry.Text = motorDetails?.MR_STICKER_NO;
                CoverEntry.Text = motorDetails?.MR_COVER_NOTE;
                
                CoverNote.IsVisible = true;
                StickerNo.IsVisible = true;
            }
        }

        /// <summary>
        /// Opens the form from a quote header and its first motor quote row. Unlike the policy
        /// constructor, it sets no POL_ID, address, date of birth, body type, make or model, and it
        /// has no channel-dependent fields.
        /// </summary>
        public BuyMotorPage(INS_QUOTE_HEADER quote)
        {
            InitializeComponent();
            BindingContext = new BuyMotorViewModel(Navigation);
            Utilities.Instance.iOSUIChange(true, null, FormFrame);

            FullName.Text = quote.QH_FULL_NAME;
            ContactNo.Text = quote.QH_CONTACT_NO;
            Email.Text = quote.QH_EMAIL;

            ManYearPicker.ItemsSource = Utilities.GetManufactureYears();
            RegYearPicker.ItemsSource = Utilities.GetManufactureYears();
            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();
            Dob.YearItemsSource = Utilities.GetDobYears();

            switch (quote.QH_PRD_CODE)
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

            switch (quote.QH_RSK_CODE)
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
                
            }

            switch (quote.QH_CUR_CODE)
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

            // Only the first motor quote row is used. A missing or empty collection leaves
            // motorDetails null, and the switches and null-conditional reads below then fill
            // nothing from it.
            var motorDetails = quote.INS_MOTOR_QUOTE?.FirstOrDefault();

            switch (motorDetails?.MQ_CC)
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
            }

            VehicleValue.Text = quote.QH_SI.ToString();
            // Missing quote dates fall back to the current local time for both start and end.
            StartDate.SetDate(quote.QH_FROM_DATE ?? DateTime.Now);
            EndDate.SetDate(quote.QH_TO_DATE ?? DateTime.Now);

            // No registration year is selected from a quote, and the registration number is set to
            // empty rather than taken from the quote.
            ManYearPicker.SelectedItem = motorDetails?.MQ_YR_MAKE;
            // With no quote row, the null-conditional leaves the seat count text null.
            SeatingCapacity.Text = motorDetails?.MA_SEAT_NO.ToString();
            RegNo.Text = string.Empty;

            // The quote's buy-back flag maps to the Excess box. Only "Y" and "N" are handled.
            switch (motorDetails?.MQ_BUY_BACK)
            {
                case "Y":
                    Excess.IsChecked = true;
                    ExcessYN.Text = "Y";
                    break;
                case "N":
                    Excess.IsChecked = false;
                    ExcessYN.Text = "N";
                    break;
            }

            // Same handling as for the policy: "Y" enables and fills the extra amount field, "N"
            // disables it, and other values leave it untouched.
            switch (motorDetails?.MQ_ADD_TPPD_YN)
            {
                case "Y":
                    Extra.IsChecked = true;
                    AddTppdYN.Text = "Y";
                    AddTppd.IsEnabled = true;
                    AddTppd.Text = motorDetails == null ? null : motorDetails.MQ_ADD_TPPD.ToString();
                    break;
                case "N":
                    Extra.IsChecked = false;
                    AddTppd.IsEnabled = false;
                    AddTppdYN.Text = "N";
                    break;

            }
        }

        /// <summary>
        /// Does nothing beyond the base page behaviour. None of the constructors' prefill depends
        /// on this call.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// A date selection event reaches this handler but changes nothing on the page or in the
        /// view model.
        /// </summary>
        void DatePicker_OnDateSelected(object sender, DateChangedEventArgs e)
        {

        }
    }
}
