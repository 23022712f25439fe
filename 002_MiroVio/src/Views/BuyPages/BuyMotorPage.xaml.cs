/*
 * Event handlers for a vehicle purchase form. Each picker handler copies the chosen item's code or
 * text into a companion label, and checkbox handlers either mirror their state into Y/N labels or
 * fill and clear the buyer fields from LocalCache. Choosing a product changes which value, excess
 * and currency controls are enabled, then calls GetRisks. GetRisks reads the product code back
 * from ProductLabel to reload the usage picker, so that label has to be written before the call.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using MiroVio.Models;
using MiroVio.Models.Lovs;
using MiroVio.Services;
using MiroVio.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Syncfusion.XForms.Buttons;

namespace MiroVio.Views.BuyPages
{
    public partial class BuyMotorPage
    {
        private void ProductPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker) sender;
            int selectedIndex = picker.SelectedIndex;

            // SelectedIndex is -1 when nothing is selected, for example after SelectedItem is
            // cleared, so the cast and lookup only run for a real row.
            if (ProductPicker.SelectedIndex != -1)
            {
                var product = (makelov) picker.ItemsSource[selectedIndex];
                // GetRisks reads ProductLabel.Text as its request key, so this assignment must
                // come before the call at the end of this block.
                ProductLabel.Text = product.CODE;
                switch (product.CODE)
                {
                    // Clearing SelectedItem resets the currency picker to index -1, so the user
                    // must choose again. The currency handler ignores -1, so CurrencyLabel keeps
                    // whatever code it held before.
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
                    // Setting SelectedIndex to 0 makes the currency handler write the first
                    // currency item's CODE into CurrencyLabel before the picker is locked. Codes
                    // other than these three leave every control as it was.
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

                // Runs for any product selection, including codes that match no case above.
                GetRisks();
            }
        }

        private void UsagePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker) sender;
            int selectedIndex = picker.SelectedIndex;

            if (UsagePicker.SelectedIndex != -1)
            {
                // Usage items are the makelov list assigned by GetRisks.
                var usage = (makelov) picker.ItemsSource[selectedIndex];
                UsageLabel.Text = usage.CODE;
            }
        }

        private void CurrencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker) sender;
            int selectedIndex = picker.SelectedIndex;

            if (CurrencyPicker.SelectedIndex != -1)
            {
                var currency = (makelov) picker.ItemsSource[selectedIndex];
                CurrencyLabel.Text = currency.CODE;
            }
        }

        private void BodyType_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker) sender;
            int selectedIndex = picker.SelectedIndex;

            if (BodyTypePicker.SelectedIndex != -1)
            {
                // Body type items are plain strings, so the label receives the displayed text
                // itself rather than a code.
                var bodyType = (string) picker.ItemsSource[selectedIndex];
                BodyTypeLabel.Text = bodyType;
            }
        }

        private void CcPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker) sender;
            int selectedIndex = picker.SelectedIndex;

            if (CcPicker.SelectedIndex != -1)
            {
                var cc = (CubicCapacity) picker.ItemsSource[selectedIndex];
                CcLabel.Text = cc.Code;
            }
        }

        private void StartDate_OnDateSelected(object sender, EventArgs e)
        {
            // AddYears(1) minus one day ends the period on the day before the start's anniversary,
            // giving 365 days in a common year.
            EndDate.SetDate(StartDate.Date.AddYears(1).Subtract(TimeSpan.FromDays(1)));
        }

        /// <summary>
        /// Rebuilds the page: InitializeComponent recreates the controls, a new view model is
        /// bound, and the contact fields are refilled from LocalCache. Because it is async void,
        /// callers cannot await the three-second delay or catch its exceptions.
        /// </summary>
        private async void NotAllowed(string regNo)
        {
            InitializeComponent();

            BindingContext = new BuyMotorViewModel(Navigation);

            // Clears the agent code held in the shared cache, not just on this page.
            LocalCache.Instance.ProductAgentCode = "";
            FullName.Text = LocalCache.Instance.FullName;
            ContactNo.Text = LocalCache.Instance.UserTel;
            Email.Text = LocalCache.Instance.UserEmail;
            Occupation.Text = LocalCache.Instance.Occupation;

            ProductLabel.Text = "";

            var userId = LocalCache.Instance.UserId;
            await System.Threading.Tasks.Task.Delay(3000);
        }

        private void BuyingCheckBox_StateChanged(object sender, StateChangedEventArgs e)
        {
            bool? isChecked = BuyingCheckBox.IsChecked;

            // A null IsChecked, meaning an indeterminate state, changes nothing.
            if (isChecked.HasValue)
            {
                if (isChecked.Value)
                {
                    // The No box is unchecked before the fields are filled. If that uncheck raises
                    // its StateChanged, its handler empties these same fields, so reversing the
                    // order would wipe the values written below.
                    BuyingCheckBoxNo.IsChecked = false;
                    FullName.Text = LocalCache.Instance.FullName;
                    ContactNo.Text = LocalCache.Instance.UserTel;
                    Email.Text = LocalCache.Instance.UserEmail;
                    Address.Text = LocalCache.Instance.PAddress;
                    return;
                }
                else
                {
                    FullName.Text = string.Empty;
                    ContactNo.Text = string.Empty;
                    Email.Text = string.Empty;
                    Address.Text = string.Empty;
                    return;
                }
            }
        }

        /// <summary>
        /// ExcessYN carries the checkbox state as "Y" or "N" text.
        /// </summary>
        private void Excess_StateChanged(object sender, StateChangedEventArgs e)
        {
            bool? isChecked = Excess.IsChecked;

            if (isChecked.HasValue)
            {
                if (isChecked.Value)
                {
                    ExcessYN.Text = "Y";
                    return;
                }
                else
                {
                    ExcessYN.Text = "N";
                    return;
                }
            }
        }

        private void Extra_StateChanged(object sender, StateChangedEventArgs e)
        {
            bool? isChecked = Extra.IsChecked;

            if (isChecked.HasValue)
            {
                if (isChecked.Value)
                {
                    // When checked, the extra amount box is shown and emptied for the user to type
                    // into.
                    AddTppdYN.Text = "Y";
                    AddTppd.IsVisible = true;
                    AddTppd.Text = string.Empty;
                    return;
                }
                else
                {
                    AddTppdYN.Text = "N";
                    AddTppd.IsVisible = false;
                    // When unchecked, the hidden box gets "0" rather than empty, so the field
                    // still holds a number.
                    AddTppd.Text = "0";
                    return;
                }
            }
        }

        /// <summary>
        /// Fetches the usage list for the product code currently in ProductLabel and swaps it into
        /// UsagePicker while a loading dialog is shown.
        /// </summary>
        public async void GetRisks()
        {
            try
            {
                UserDialogs.Instance.ShowLoading(Constants.Loading);

                var vehicleMakeService = new VehicleMakeService();
                var risks = await vehicleMakeService.GetServiceRisksLov(ProductLabel.Text);

                // An empty result leaves the previous product's usage items in the picker.
                if (risks.Any())
                {
                    UsagePicker.ItemsSource = risks;
                }

                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                // Any failure, including in the service call, hides the loader and shows the
                // generic error toast. The exception message is only kept in a local.
                UserDialogs.Instance.HideLoading();
                string mgs = ex.Message;
                Acr.UserDialogs.UserDialogs.Instance.Toast(SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError));
            }
        }

        private void UsagePicker_Focused(object sender, FocusEventArgs e)
        {
            // Usage options depend on the product's risks, so focus is refused until a product is
            // chosen.
            if (ProductPicker.SelectedItem == null)
            {
                UserDialogs.Instance.Toast("Please select a product first");
                UsagePicker.Unfocus();
            }
        }

        private async void Terms_Tapped(object sender, EventArgs e)
        {
            // Shows the terms as a popup over this page instead of pushing a new navigation page.
            await Navigation.PushPopupAsync(new TermsAndConditionsPage());
        }

        private void BuyingCheckBoxNo_StateChanged(object sender, StateChangedEventArgs e)
        {
            bool? isChecked = BuyingCheckBoxNo.IsChecked;

            if (isChecked.HasValue)
            {
                if (isChecked.Value)
                {
                    FullName.Text = string.Empty;
                    ContactNo.Text = string.Empty;
                    Email.Text = string.Empty;
                    Address.Text = string.Empty;
                    // If unchecking the Yes box raises its StateChanged, that handler's unchecked
                    // branch clears the same four fields again, which leaves the result unchanged.
                    BuyingCheckBox.IsChecked = false;
                    return;
                }
                else
                {
                    FullName.Text = string.Empty;
                    ContactNo.Text = string.Empty;
                    Email.Text = string.Empty;
                    Address.Text = string.Empty;
                    return;
                }
            }
        }

        private void Dob_OnDateSelected(object sender, EventArgs e)
        {
        }

        private void IdPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker) sender;
            int selectedIndex = picker.SelectedIndex;

            if (IdPicker.SelectedIndex != -1)
            {
                // ID types are strings, so the label gets the displayed text.
                var idType = (string) picker.ItemsSource[selectedIndex];
                IdLabel.Text = idType;
            }
        }
    }
}
