/*
 * Shows a modal popup whose colour, heading, icon and button label are chosen by a PopupType, and
 * handles the tap on its button. The constructor fills the XAML controls, and it also keeps the
 * button text it was given in a field. The tap handler reads that field: "Update" opens the
 * platform's store page in a browser, and any other value closes the popup.
 */
using System;
using MiroVio.Enums;
using Plugin.Share;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Setting this changes only the value the tap handler matches on, not the label on screen,
        /// which the constructor sets once.
        /// </summary>
        public string ButtonTexts
        {
            get => _buttonTexts;
            set
            {
                _buttonTexts = value;
                // Passing null raises a change notification for every property of the page.
                OnPropertyChanged(null);
            }
        }

        public PopupPage(
           PopupType popupType,
           string message = null,
           string buttonText = null,
           string catchPhrase = null,
           string image = null)
        {
            InitializeComponent();

            // Hands the OK frame and the main frame to the shared helper; InitializeComponent must
            // run first so both frames exist.
            Utilities.Instance.iOSUIChange(true, new System.Collections.Generic.List<Frame>
            {
                OkFrame,
                MainFrame
            });

            Message.Text = message;
            // Written straight to the field, so no change notification is raised during
            // construction.
            _buttonTexts = buttonText;

            // Only the Other case uses the label, heading and image arguments. The other cases
            // show "OK", yet _buttonTexts still holds whatever button text was passed in. An
            // unlisted type leaves the controls as the XAML defines them.
            switch (popupType)
            {
                case PopupType.Success:
                    CatchPhrase.TextColor = System.Drawing.Color.DarkGreen;
                    OkFrame.BackgroundColor = System.Drawing.Color.DarkGreen;
                    CatchPhrase.Text = "Success!";
                    ButtonText.Text = "OK";
                    Image.Source = "check.png";
                    break;
                case PopupType.Error:
                    CatchPhrase.TextColor = Color.IndianRed;
                    OkFrame.BackgroundColor = Color.IndianRed;
                    CatchPhrase.Text = "Sorry";
                    ButtonText.Text = "OK";
                    Image.Source = "error.png";
                    break;
                case PopupType.Other:
                    CatchPhrase.TextColor = Color.FromHex("#0b1e60");
                    OkFrame.BackgroundColor = Color.FromHex("#0b1e60");
                    ButtonText.Text = buttonText;
                    CatchPhrase.Text = catchPhrase;
                    Image.Source = image;
                    break;

                case PopupType.NoInternet:
                    CatchPhrase.TextColor = Color.FromHex("#0b1e60");
                    OkFrame.BackgroundColor = Color.FromHex("#0b1e60");
                    // Replaces any message passed to the constructor.
                    Message.Text =
                        "No active internet connection was detected. Please turn on your data connection or connect to wifi.";
                    CatchPhrase.Text = "No network";
                    Image.Source = "no_internet.png";

                    ButtonText.Text = "OK";
                    break;
            }
        }

        private string _buttonTexts;

        private async void OK_OnTapped(object sender, System.EventArgs e)
        {
            // Example: a popup of type Other with the button text "Update" opens the store page on
            // Android and stays open. On a platform other than Android or iOS the same tap does
            // nothing. Any other text, including null, closes the popup.
            switch (_buttonTexts)
            {
                case "Update" when Device.RuntimePlatform == Device.Android:
                    await CrossShare.Current.OpenBrowser("https://play.google.com/store/apps/details?id=com.example.mobileinsurance");
                    break;
                case "Update" when Device.RuntimePlatform == Device.iOS:
                    await CrossShare.Current.OpenBrowser("https://apps.apple.com/us/app/mobile-insurance/id0000000000");
                    break;
                case "Update":
                    break;
                default:
                    await Navigation.PopPopupAsync();
                    break;
            }
        }

}
}
