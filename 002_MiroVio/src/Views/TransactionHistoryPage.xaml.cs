/*
 * Shows the payment history for the stored user id: pull-to-refresh fetches the payments, styles
 * each card per platform, formats its date, sorts newest first, then caches and binds the list, or
 * shows an empty-state frame instead.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using MiroVio.Models.Entities;
using MiroVio.Services;
using MiroVio.ViewModels;

namespace MiroVio.Views
{
    public partial class TransactionHistoryPage : ContentPage
    {
        public TransactionHistoryPage()
        {
            InitializeComponent();
            BindingContext = new TransactionHistoryViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitializeComponent();
        }

        private async void PullToRefresh_OnRefreshing(object sender, EventArgs e)
        {
            try
            {
                // The spinner is cleared right after the await, so it stops before the list is
                // rebuilt; the catch clears it if the fetch throws.
                PullToRefresh.IsRefreshing = true;
                var result = (await PolicyService.PaymentHistory(Settings.UserId)).ToList();
                PullToRefresh.IsRefreshing = false;

                if (result.Any())
                {
                    foreach (INS_BILLING_REGISTER payment in result)
                    {
                        // Platforms other than Android and iOS keep the payment's existing shadow
                        // and border values.
                        if (Device.RuntimePlatform == "Android")
                        {
                            payment.HasShadow = true;
                        }
                        else if (Device.RuntimePlatform == "iOS")
                        {
                            payment.HasShadow = false;
                            payment.BorderColor = Color.FromHex("#d3d3d3");
                        }

                        // A missing creation date leaves FormattedDate null instead of throwing.
                        payment.FormattedDate = payment.BR_CRTE_DATE?.ToString("MM/dd/yyyy");
                    }

                    // Newest first; because null sorts below any date, undated payments land at
                    // the end.
                    result = result.OrderByDescending(p => p.BR_CRTE_DATE).ToList();

                    LocalCache.Instance.Payments = result;
                    PaymentsList.ItemsSource = result;
                    NoPaymentsFrame.IsVisible = false;
                    PaymentsList.IsVisible = true;
                }
                else
                {
                    // When the refresh returns nothing, the previous ItemsSource stays bound but
                    // hidden.
                    NoPaymentsFrame.IsVisible = true;
                    PaymentsList.IsVisible = false;
                }
            }
            catch (Exception)
            {
                PullToRefresh.IsRefreshing = false;
                Acr.UserDialogs.UserDialogs.Instance.Toast(SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError));
            }
        }
    }
}
