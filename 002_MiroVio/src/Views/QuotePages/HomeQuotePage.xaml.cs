/*
 * Code-behind for a home quote form. The constructor binds the page to a MainHomePremiumViewModel,
 * pre-fills contact fields from LocalCache and locks the value entries. Choosing a cover in
 * CoverPicker decides which of the building, content and public liability entries are editable,
 * clears them, and stamps the cover code onto CoverLabel. An unfocus handler then sums whatever
 * the three entries hold into TotalValue, so that total is only fresh after a cover is chosen and
 * a value field loses focus.
 */
using MiroVio.Models;
using MiroVio.Models.Lovs;
using MiroVio.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.QuotePages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeQuotePage : ContentPage
    {
        /// <summary>
        /// Builds the page and prepares the form before the user has picked a cover.
        /// </summary>
        public HomeQuotePage()
        {
            InitializeComponent();
            // The view model receives this page's Navigation so it can push or pop pages from
            // here.
            BindingContext = new MainHomePremiumViewModel(this.Navigation);

            Utilities.Instance.iOSUIChange(true, null, this.FormFrame);

            // Both value entries stay disabled until CoverPicker_OnSelectedIndexChanged enables
            // the ones the chosen cover allows.
            ContentValue.IsEnabled = false;
            BuildingValue.IsEnabled = false;
            FullName.Text = LocalCache.Instance.FullName;
            Contact.Text = LocalCache.Instance.UserTel;
            Email.Text = LocalCache.Instance.UserEmail;
            // Each date picker gets the list from its own GetPolicyYears call rather than sharing
            // one instance.
            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Maps the selected cover code to the enabled state and captions of the three value
        /// entries; this handler is the only code here that turns those entries back on.
        /// </summary>
        private void CoverPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var cov = ((makelov)CoverPicker.SelectedItem).CODE;
            // Every case below empties all three value entries, so values typed for a previous
            // cover never carry into the new one. HC04 and HC05 enable all three, HC02 enables
            // building and content, HC01 only building, and HC03 only content.
            switch (cov)
            {
                case "HC01":
                    {
                        BuildingValue.Text = "";
                        BuildingValue.IsEnabled = true;
                        BuildingLabel.Text = "BUILDING VALUE";

                        ContentValue.Text = "";
                        ContentValue.IsEnabled = false;
                        ContentLabel.Text = "CONTENT VALUE - NOT APPLICABLE";
                        PlLabel.Text = "PUBLIC LIABILITY - NOT APPLICABLE";
                        PlValue.IsEnabled = false;
                        PlValue.Text = "";
                        CoverLabel.Text = "HC01";
                        // Every case sets the same product code, so only the cover code differs
                        // between cases.
                        ProductLabel.Text = "FP01";
                        break;
                    }
                case "HC03":
                    {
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
                        break;
                    }
                case "HC02":
                    {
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
                        break;
                    }
                case "HC04":
                    {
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
                        break;
                    }

                case "HC05":
                    {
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
                        break;
                    }

            }
            // The total is cleared after any change of cover, even for a code that matches no
            // case, since the entries it summed may just have been reset.
            TotalValue.Text = "";
        }
        /// <summary>
        /// Copies the CODE of the chosen currency into CurrencyLabel.
        /// </summary>
        private void CurrencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            // SelectedIndex is -1 when nothing is selected, and indexing ItemsSource with it would
            // throw.
            if (CurrencyPicker.SelectedIndex != -1)
            {
                makelov selectedItem = (makelov)picker.ItemsSource[selectedIndex];
                CurrencyLabel.Text = selectedItem.CODE;
            }
        }

        /// <summary>
        /// Recomputes the total from all three entries, not only the building value.
        /// </summary>
        private void BuildingValue_Unfocused(object sender, FocusEventArgs e)
        {

            decimal buildingAmount = 0;
            decimal contentAmount = 0;
            decimal liabilityAmount = 0;

            // A failed TryParse leaves its amount at 0, so a blank, disabled or non-numeric entry
            // adds nothing; for example "1000", "" and "250.5" sum to 1250.5.
            decimal.TryParse(BuildingValue.Text, out buildingAmount);
            decimal.TryParse(ContentValue.Text, out contentAmount);
            decimal.TryParse(PlValue.Text, out liabilityAmount);

            decimal sum = buildingAmount + contentAmount+liabilityAmount;
            // The "F" format gives fixed-point text with the current culture's default decimal
            // digits, such as "1250.50" where that default is two.
            TotalValue.Text = sum.ToString("F");
        }
    }
}
