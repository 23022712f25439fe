/*
 * Collects and submits an insurance claim. The page binds to a single CLAIMS object, which is
 * pre-filled with the user's contact details when the user is logged in. On submit it maps the
 * picker choice to a product code, validates the claim, checks connectivity, and sends the claim
 * through ClaimsService. A popup then reports the outcome.
 */
using System;
using Acr.UserDialogs;
using MiroVio.Enums;
using MiroVio.Models.Entities;
using MiroVio.Services;
using MiroVio.Validation;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimsPage : ContentPage
    {
        /// <summary>
        /// Picker index i maps to entry i here, e.g. index 3 gives "HP01"; an index of 6 or more
        /// would throw.
        /// </summary>
        private static readonly string[] ProductCodes = { "MP01", "MP02", "MP03", "HP01", "TR01", "PA01" };
        /// <summary>
        /// Platform is set once when the page is created; the other fields come from login data or
        /// the form.
        /// </summary>
        private readonly CLAIMS _claim = new CLAIMS { PLATFORM = Device.RuntimePlatform };

        public ClaimsPage()
        {
            InitializeComponent();
            if (LocalCache.Instance.LoginStatus)
            {
                _claim.PERSON_NAME = LocalCache.Instance.FullName;
                _claim.PERSON_TEL = LocalCache.Instance.UserTel;
                _claim.PERSON_EMAIL = LocalCache.Instance.UserEmail;
                _claim.CLIENT_ID = LocalCache.Instance.UserId?.ToString();
            }
            BindingContext = _claim;
        }

        private async void Submit_Clicked(object sender, EventArgs e)
        {
            // With nothing picked, SelectedIndex is -1 and the code becomes null, which validation
            // can then reject.
            _claim.PRODUCT_CODE = ProductPicker.SelectedIndex < 0 ? null : ProductCodes[ProductPicker.SelectedIndex];
            _claim.PRODUCT_NAME = (string)ProductPicker.SelectedItem;
            var results = new ClaimsPageValidator().Validate(_claim);
            if (!results.IsValid)
            {
                // Only the first validation error is shown, and the method stops before any
                // network check.
                UserDialogs.Instance.Toast(results.Errors[0].ErrorMessage);
                return;
            }
            if (!Utilities.Instance.CheckInternetConnectivity())
            {
                await Navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                return;
            }
            UserDialogs.Instance.ShowLoading(Constants.Loading);
            var result = await new ClaimsService().save_claim(_claim);
            UserDialogs.Instance.HideLoading();
            // Success requires a non-null result with a true state. A null result shows the
            // general error message, and a false state shows the server's message as an error.
            await Navigation.PushPopupAsync(new PopupPage(result != null && result.state ? PopupType.Success : PopupType.Error,
                result?.message ?? SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
        }
    }
}
