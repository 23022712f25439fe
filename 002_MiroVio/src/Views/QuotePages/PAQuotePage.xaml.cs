using Syncfusion.DataSource;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiroVio.ViewModels;
using MiroVio.Services;
using MiroVio.DTOModels;
using MiroVio.Models;
using MiroVio.Views.AccidentPages;

namespace MiroVio.Views.QuotePages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PAQuotePage : ContentPage
    {
        public PAQuotePage()
        {
            InitializeComponent();
            BindingContext = new MainPaPremiumViewModel(Navigation);
            Utilities.Instance.iOSUIChange(true, null, FormFrame);
            FullName.Text = Models.LocalCache.Instance.FullName;
            EMail.Text = Models.LocalCache.Instance.UserEmail;
            Contact.Text = Models.LocalCache.Instance.UserTel;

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

            if (CurrencyPicker.SelectedIndex != -1)
            {
                CURRENCY_LOV currency = (CURRENCY_LOV)picker.ItemsSource[selectedIndex];
                CurrencyLabel.Text = currency.CODE;
            }
        }
    }
}
