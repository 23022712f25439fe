/*
 * Shows a quote entry form for PA premiums: it sets up its view model, pre-fills the contact
 * fields from the local cache, loads the year lists for the date pickers, and shows the chosen
 * currency's code beside the form.
 */
using Syncfusion.DataSource;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiroVio.ViewModels;
using MiroVio.Services;
using MiroVio.Models;

namespace MiroVio.Views.QuotePages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PAQuotePage : ContentPage
    {
        public PAQuotePage()
        {
            InitializeComponent();
            // The view model gets this page's Navigation so it can move between pages itself.
            BindingContext = new MainPaPremiumViewModel(Navigation);
            Utilities.Instance.iOSUIChange(true, null, FormFrame);
            FullName.Text = LocalCache.Instance.FullName;
            EMail.Text = LocalCache.Instance.UserEmail;
            Contact.Text = LocalCache.Instance.UserTel;

            StartDate.YearItemsSource = Utilities.GetPolicyYears();
            EndDate.YearItemsSource = Utilities.GetPolicyYears();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void CurrencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // SelectedIndex is -1 when no item is selected; indexing ItemsSource with -1 would
            // throw.
            if (CurrencyPicker.SelectedIndex != -1)
            {
                // Each currency item is a makelov, and its CODE is what appears in the label.
                Models.Lovs.makelov currency = (Models.Lovs.makelov)picker.ItemsSource[selectedIndex];
                CurrencyLabel.Text = currency.CODE;
            }
        }
    }
}
