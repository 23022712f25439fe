/*
 * Shows a notification as a popup, filled either from a live push event or from a stored
 * Notification entity, and closes it when OK is tapped. Both constructors set the title and
 * message. When no image address is given, they hide the image and center the body. They also turn
 * off the frame shadow on iOS. Setup errors only raise a toast, so the popup may still open partly
 * filled.
 */
using Microsoft.AppCenter.Push;
using Rg.Plugins.Popup.Extensions;
using System;
using MiroVio.Models.Entities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Pages;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public NotificationPage(PushNotificationReceivedEventArgs notification)
        {
            try
            {
                InitializeComponent();

                Message.Text = notification.Message;
                Title.Text = notification.Title;

                // An empty imageUrl value counts as having no image.
                if (notification.CustomData["imageUrl"] != string.Empty)
                    Image.Source = notification.CustomData["imageUrl"];
                else
                {
                    Image.IsVisible = false;
                    Body.VerticalOptions = LayoutOptions.CenterAndExpand;
                }

                if (Device.RuntimePlatform == "iOS")
                    MainFrame.HasShadow = false;
            }
            catch (Exception error)
            {
                UserDialogs.Instance.Toast("Sorry, something went wrong.");
            }
        }

        public NotificationPage(Notification notification)
        {
            try
            {
                InitializeComponent();

                Message.Text = notification.NOT_MESSAGE;
                Title.Text = notification.NOT_TITLE;

                if (notification.NOT_IMAGE != string.Empty)
                    Image.Source = notification.NOT_IMAGE;
                else
                {
                    Image.IsVisible = false;
                    Body.VerticalOptions = LayoutOptions.CenterAndExpand;
                    // Only stored notifications without an image get this fixed font size of 16.
                    Message.FontSize = 16;
                }
            }
            catch (Exception error)
            {
                UserDialogs.Instance.Toast("Sorry, something went wrong.");
            }

            // This runs outside the try, so it is still attempted after a failed setup.
            if (Device.RuntimePlatform == "iOS")
                MainFrame.HasShadow = false;
        }

        private async void OK_OnTapped(object sender, EventArgs e)
        {
            // Removes the topmost popup from the navigation stack, closing this page.
            await Navigation.PopPopupAsync();
        }
    }
}
