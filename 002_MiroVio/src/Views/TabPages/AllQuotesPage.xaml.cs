/*
 * Shows the signed-in customer's quotes in a pull-to-refresh list and opens a purchase page chosen
 * by the first letter of a product code. The default constructor binds a policies view model and
 * fills the list at once through the refresh handler. That handler fetches quotes by customer
 * number, styles each card for the platform, formats its dates, then shows and caches the list.
 * The buy button reads QProduct, while a list tap reads the tapped quote's own product code.
 */
using System;
using System.Linq;
using Syncfusion.ListView.XForms;
using MiroVio.Services;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Views.BuyPages;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace MiroVio.Views.TabPages
{
    public partial class AllQuotesPage : ContentView
    {
        public string Product { get; set; }
        public string QProduct { get; set; }
        public string ProdCode { get; set; }
        public string SysId { get; set; }

        INS_POLICY_HEAD _policy;
        
        public AllQuotesPage()
        {
            InitializeComponent();
            BindingContext = new ViewModels.PoliciesViewModel(Navigation);
            // Calls the refresh handler directly so quotes load without a user pull. Being async
            // void, it returns at its first await, so the constructor finishes before the quotes
            // arrive.
            PullToRefresh_OnRefreshing(this, EventArgs.Empty);

            if (Device.RuntimePlatform == "iOS")
            {
                Utilities.Instance.iOSUIChange(true, null, NoQuotesFrame);
            }
        }

        /// <summary>
        /// This overload only stores the user's email in the cache. It sets no binding context and
        /// loads no quotes.
        /// </summary>
        public AllQuotesPage(PostSigninReturnJson<ReturnUserData> userdata)
        {
            InitializeComponent();

            LocalCache.Instance.myData = userdata.user.USR_EMAIL;
        }

        async void BtnQBuy_OnClicked(object sender, EventArgs e)
        {
            // The three prefix checks are independent, but a string has only one first character,
            // so at most one page is pushed. Any other prefix pushes nothing.
            if (QProduct.StartsWith("M"))
            {
                var objCntx = BindingContext;

                await Navigation.PushAsync(new BuyMotorPage());
            }

            if (QProduct.StartsWith("T"))
            {
                var objCntx = BindingContext;

                await Navigation.PushAsync(new BuyTravelPage());
            }

            if (QProduct.StartsWith("F"))
            {
                var objCntx = BindingContext;

                await Navigation.PushAsync(new BuyHomeOwnersPage());
            }
        }

        async void QuotesList_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                if (e.ItemData is INS_QUOTE_HEADER qHeader)
                {
                    // Only "M" and "T" codes open a page, and each receives the tapped header.
                    // Other codes do nothing.
                    if (qHeader.QH_PRD_CODE.StartsWith("M"))
                    {
                        await Navigation.PushAsync(new BuyMotorPage(qHeader));

                        return;
                    }

                    if (qHeader.QH_PRD_CODE.StartsWith("T"))
                    {
                        await Navigation.PushAsync(new BuyTravelPage(qHeader));
                    }
                }
            }
            catch (Exception)
            {
                // Any failure during navigation is reduced to a generic error toast.
                Acr.UserDialogs.UserDialogs.Instance.Toast(SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError));
            }
        }

        async void PullToRefresh_OnRefreshing(object sender, EventArgs e)
        {
            try
            {
                PullToRefresh.IsRefreshing = true;
                
                var quotes = (await QuoteService.CustomerQuotes(Settings.CNumber)).ToList();

                // The spinner stops as soon as the fetch returns, before the cards are styled.
                PullToRefresh.IsRefreshing = false;

                if (quotes.Any())
                {
                    foreach (var quote in quotes)
                    {
                        // Android cards get a shadow, and iOS cards get a flat light-grey border
                        // instead. Other platforms keep the defaults.
                        switch (Device.RuntimePlatform)
                        {
                            case "Android":
                                quote.HasShadow = true;
                                break;
                            case "iOS":
                                quote.HasShadow = false;
                                quote.BorderColor = Color.FromHex("#d3d3d3");
                                break;
                        }

                        // A null date leaves its formatted field null. Otherwise the result is
                        // two-digit month, two-digit day and a four-digit year, separated by
                        // slashes.
                        quote.FormattedDate = quote.QH_CRTE_DATE?.ToString("MM/dd/yyyy");
                        quote.FormattedStartDate = quote.QH_FROM_DATE?.ToString("MM/dd/yyyy");
                        quote.FormattedEndDate = quote.QH_TO_DATE?.ToString("MM/dd/yyyy");
                    }

                    QuotesList.ItemsSource = quotes;
                    // The cache holds the same list instance that the view displays.
                    LocalCache.Instance.Quotes = quotes;

                    NoQuotesFrame.IsVisible = false;
                    QuotesList.IsVisible = true;
                }
                else
                {
                    NoQuotesFrame.IsVisible = true;
                    QuotesList.IsVisible = false;
                }
            }
            catch (Exception)
            {
                // Cleared here as well, because the fetch may throw before the earlier reset runs.
                // List visibility stays as it was.
                PullToRefresh.IsRefreshing = false;
                Acr.UserDialogs.UserDialogs.Instance.Toast(SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError));
            }
        }
    }
}
