/*
 * Drives a travel quote form. The constructor binds a MainTravelPremiumViewModel, prefills the
 * contact fields from LocalCache and sets the year ranges on the date pickers. The event handlers
 * then keep labels and dependent controls in step with what the user picks. Choosing a destination
 * type, or a multi-trip destination, swaps in a country list from the shared Countries instance;
 * until then pCountry may have no list, which PCountry_Focused warns about. The Yes/No checkboxes
 * gate the Dependents entry, and the date pickers derive the trip length and the applicant's age.
 */
using MiroVio.Models;
using MiroVio.Models.Lovs;
using MiroVio.ViewModels;
using System; 
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.QuotePages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelQuotePage : ContentPage
    {
        /// <summary>
        /// A single Countries instance supplies every list assigned to pCountry and pMultiCountry.
        /// </summary>
        Countries countries = new Countries();
        public TravelQuotePage()
        {
            InitializeComponent();
            this.BindingContext = new MainTravelPremiumViewModel(Navigation);
            multipleTripsListView.IsVisible = false;
            // The factory overload of DataTemplate calls LoadDestinationTemplate each time
            // tripsList needs a new row.
            tripsList.ItemTemplate = new DataTemplate(LoadDestinationTemplate);
            FullName.Text = LocalCache.Instance.FullName;
            Email.Text = LocalCache.Instance.UserEmail;
            Contact.Text = LocalCache.Instance.UserTel;
            // The start and end pickers share the policy year range, while the date of birth
            // picker gets its own range.
            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();
            Dob.YearItemsSource = Utilities.GetDobYears();

            Utilities.Instance.iOSUIChange(true, null, FormFrame);
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void LAnswer_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private async void btnBL_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void CurrencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var getIndex = picker.SelectedIndex;
            
            // The check reads the CurrencyPicker field rather than the sender, so this handler
            // depends on being wired only to that picker. SelectedIndex is -1 when nothing is
            // selected, and indexing ItemsSource then would fail.
            if (CurrencyPicker.SelectedIndex != -1)
            {
                // The items must be makelov objects, because the cast fails for any other type.
                var currency = (makelov)picker.ItemsSource[getIndex];
                CurrencyLabel.Text = currency.CODE;

            }
        }

        private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var getIndex = picker.SelectedIndex;

            if (pCountry.SelectedIndex != -1)
            {
                // Unlike the LOV pickers, the country pickers hold plain strings.
                var country = (string)picker.ItemsSource[getIndex];
                lCountry.Text = country;

            }
        }

        private void EeEP_OnFocused(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => { });
        }

        private void EeSP_OnFocused(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => { });
        }

        private void EsDate_OnFocused(object sender, FocusEventArgs e)
        {
        }

        private void EeDate_OnFocused(object sender, FocusEventArgs e)
        {
        }

        private void LSDate_OnDateSelected(object sender, DateChangedEventArgs e)
        {
        }

        private void LEDate_OnDateSelected(object sender, DateChangedEventArgs e)
        {
        }

        private async void LSDate_OnFocused(object sender, FocusEventArgs e)
        {

        }

        private void PDestType_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var getIndex = picker.SelectedIndex;
            makelov destinationType;
            if (pDestType.SelectedIndex != -1)
            {
                destinationType = (makelov)picker.ItemsSource[getIndex];
                lDestinationType.Text = destinationType.CODE;
                destTypeName.Text = destinationType.NAME;

            }

            var selectedTrip = ((makelov)picker.SelectedItem).CODE;


            // This maps the destination type code to a country list: STDT, WORLD-P and WORLD-E all
            // load WorldWide, and EUR loads EuropeanCountries. Any other code leaves the current
            // list in place.
            switch (selectedTrip)
            {
                case "STDT":
                    pCountry.ItemsSource = countries.WorldWide;
                    break;
                case "WORLD-P":
                    pCountry.ItemsSource = countries.WorldWide;
                    break;
                case "WORLD-E":
                    pCountry.ItemsSource = countries.WorldWide;
                    break;
                case "EUR":
                    pCountry.ItemsSource = countries.EuropeanCountries;
                    break;
                default:
                    break;
            }

        }

        private void PMultiDest_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var getIndex = picker.SelectedIndex;

            if (pMultiDest.SelectedIndex != -1)
            {
                var destinationType = (makelov)picker.ItemsSource[getIndex];              
                multiTripsLovName.Text = destinationType.NAME;

            }

            // The mapping goes by position, not by code: 0 is European, 1 worldwide, 2 Schengen
            // and 3 world without the US. The item order in pMultiDest must therefore match this
            // order. An index of -1, or 4 and above, leaves pMultiCountry unchanged.
            if (pMultiDest.SelectedIndex == 0)
            {
                pMultiCountry.ItemsSource = countries.EuropeanCountries;
            }
            else if(pMultiDest.SelectedIndex == 1)
            {
                pMultiCountry.ItemsSource = countries.WorldWide;
            }
            else if (pMultiDest.SelectedIndex == 2)
            {
                pMultiCountry.ItemsSource = countries.ShengenCountries;
            }
            else if (pMultiDest.SelectedIndex == 3)
            {
                pMultiCountry.ItemsSource = countries.WorldWithoutUS;
            }
        }

        private async void DpDOB_OnFocused(object sender, FocusEventArgs e)
        {

            await Task.Delay(500);
            var dt = DateTime.Now;

        }

        private void StartDate_OnDateSelected(object sender, DateChangedEventArgs e)
        {

        }

        private void StartDate_OnUnfocused(object sender, FocusEventArgs e)
        {

        }

        private void BtnRemoverTrip_OnClicked(object sender, EventArgs e)
        {
            // Takes back the same 100 units that BtnAddTrip_OnClicked adds per trip.
            tripsList.HeightRequest -= 100;
        }

        private void BtnAddTrip_OnClicked(object sender, EventArgs e)
        {
            // A trip is only accepted when both a destination and a country are selected.
            if (pMultiDest.SelectedItem != null && pMultiCountry.SelectedItem != null)
            {
                pMultiDest.SelectedItem = "";
                pMultiCountry.SelectedIndex = -1;
                pMultiCountry.SelectedItem = "";
                // Resetting the index raises PMultiDest_OnSelectedIndexChanged with -1, which
                // matches no branch there, so the label and the country list stay as they were.
                pMultiDest.SelectedIndex = -1;
                tripsList.HeightRequest += 100;
            }
        }

        private void MultipleTripsListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at once lets a row be tapped again. The ItemSelected event
            // fired by this clear sets null again, which is no change and so stops there.
            tripsList.SelectedItem = null;
        }

        private void YesCheckBox_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate (null) state falls through both
            // branches. Unchecking Yes checks No. Checking Yes unchecks No, and the NoCheckBox
            // handler then re-enables Dependents with empty text, which matches this branch.
            var yes = YesCheckBox.IsChecked;
            if(yes == true)
            {
                Dependents.IsEnabled = true;
                Dependents.Text = "";
                NoCheckBox.IsChecked = false;
            }
            else if (yes == false)
            {
                Dependents.IsEnabled = false;
                Dependents.Text = "0";
                NoCheckBox.IsChecked = true;
            }
        }

        private void NoCheckBox_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            var no = NoCheckBox.IsChecked;
            // Unchecking No only re-enables Dependents; it does not check Yes, so both boxes can
            // end up clear.
            if (no == true)
            {
                Dependents.IsEnabled = false;
                Dependents.Text = "0";
                YesCheckBox.IsChecked = false;
            }
            else if (no == false)
            {
                Dependents.IsEnabled = true;
                Dependents.Text = "";
            }
        }

        private void EndDate_DateSelected(object sender, EventArgs e)
        {
            // This counts whole days between the two picked dates, exclusive of one end. For
            // example, an end date three days after the start gives 3, and an end date before the
            // start gives a negative number.
            NoOfDays.Text = "" + (EndDate.Date - StartDate.Date).Days.ToString("");
        }

        private void Dob_DateSelected(object sender, EventArgs e)
        {
            // The raw year difference is one too high when this year's birthday is still ahead.
            // For example, a birth 30 calendar years back with the birthday next month gives age
            // 30. Dob.Date is then later than Now.AddYears(-30), so the label shows 29.
            var age = DateTime.Now.Year - Dob.Date.Year;
            AgeLabel.Text = String.Format("{0} years", Dob.Date > DateTime.Now.AddYears(-age) ? age - 1 : age);
        }

        private void PCountry_Focused(object sender, FocusEventArgs e)
        {
            // A null ItemsSource means no destination type has assigned a list yet. The toast only
            // informs the user; it does not stop the picker from opening.
            if(pCountry.ItemsSource == null)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast("Select a destination type first");
            }
        }
    }
}
