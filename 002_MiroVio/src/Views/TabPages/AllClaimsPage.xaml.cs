/*
 * Shows a tab that lists claims and opens a details popup when a claim is tapped. On
 * pull-to-refresh, admin-channel users get all claims and other users get only their own. Each
 * claim is styled for the current platform and given a formatted date, then it is both shown and
 * stored in the shared local cache. An empty result shows a placeholder frame instead of the list,
 * and any failure shows a generic error toast.
 */
using System;
using System.Linq;
using MiroVio.Models.Entities;
using MiroVio.Services;
using MiroVio.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Syncfusion.SfPullToRefresh.XForms;

namespace MiroVio.Views.TabPages
{
    public partial class AllClaimsPage : ContentView
    {
        public AllClaimsPage()
        {
            InitializeComponent();
            BindingContext = new AllClaimsViewModel(Navigation);
            if (Device.RuntimePlatform == "iOS")
                Utilities.Instance.iOSUIChange(true, null, NoClaimsFrame);
        }

        private async void PullToRefresh_OnRefreshing(object sender, EventArgs e)
        {
            try
            {
                PullToRefresh.IsRefreshing = true;
                // If Settings.UserId has no value, .Value throws and the catch block below shows
                // the error toast.
                var claims = LocalCache.Instance.UserChannel == Channel.Admin ? (await ClaimsService.GetAllClaims()).ToList() : (await ClaimsService.GetClaims(Settings.UserId.Value)).ToList();
                // The spinner stops once data arrives, and the catch stops it too, so a failed
                // fetch does not leave it spinning.
                PullToRefresh.IsRefreshing = false;
                if (claims.Any())
                {
                    foreach (var claim in claims)
                    {
                        // Platforms other than Android and iOS keep the claim's existing shadow
                        // and border.
                        switch (Device.RuntimePlatform)
                        {
                            case Device.Android:
                                claim.HasShadow = true;
                                break;
                            case Device.iOS:
                                claim.HasShadow = false;
                                claim.BorderColor = Color.FromHex("#d3d3d3");
                                break;
                        }
                        // The "d" format is the current culture's short date, for example 3/7/2024
                        // under en-US.
                        claim.FormattedDate = claim.CLAIM_DATE.ToString("d");
                    }
                    ClaimsList.ItemsSource = claims;
                    // The cache is only replaced when claims exist, so an empty result leaves the
                    // earlier cached claims in place.
                    LocalCache.Instance.Claims = claims;
                    ClaimsList.IsVisible = true;
                    NoClaimsFrame.IsVisible = false;
                }
                else
                {
                    ClaimsList.IsVisible = false;
                    NoClaimsFrame.IsVisible = true;
                }
            }
            catch (Exception)
            {
                PullToRefresh.IsRefreshing = false;
                Acr.UserDialogs.UserDialogs.Instance.Toast(SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError));
            }
        }

        private async void ClaimsList_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                // Tapped items that are not CLAIMS become null here and are ignored.
                var claim = e.ItemData as CLAIMS;
                if (claim != null)
                {
                    await Navigation.PushPopupAsync(new ClaimsDetailsPage(claim));
                }
            }
            catch (Exception)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast(SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError));
            }
        }
    }
}
