/*
 * Builds the view for one landing-page carousel card in code. The card is a padded, rounded white
 * frame holding an image and a gray caption bar with a label and a forward arrow. The image and
 * caption bind to the item the card shows. Taps run a TapCommand looked up on the Carousel's
 * binding context, with the tapped item passed as the parameter.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.Menus
{
    public partial class LandingPage : ContentPage
    {
        /// <summary>
        /// Every call builds a fresh, independent view tree, so each carousel item gets its own
        /// controls and bindings.
        /// </summary>
        private Object LoadDataTemplate()
        {
            var content = new ContentView
            {
                Padding = new Thickness(40)
            };

            var carouselFrame = new Frame
            {
                StyleId = "CarouselFrame",
                HorizontalOptions = LayoutOptions.Fill,
                WidthRequest = 200,
                Padding = new Thickness(0, 10, 0, 0),
                HasShadow = true,
                IsClippedToBounds = true,
                CornerRadius = 10f,
                BackgroundColor = Color.White
            };

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TapCommand", BindingMode.TwoWay));
            // Because this binding names the frame as its source, the parameter is the card's own
            // item even after the recognizer's context is replaced below.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: carouselFrame));
            // Swapping the recognizer's context for the Carousel's makes the "TapCommand" path
            // resolve on the page-level context rather than on the item, which may not have that
            // command.
            tapGesture.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: Carousel));

            var cardLayout = new StackLayout();
            // The recognizer sits on the inner stack, so taps in the 40-unit outer padding do not
            // trigger it.
            cardLayout.GestureRecognizers.Add(tapGesture);

            var offerImage = new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = new OnIdiom<double> { Phone = 80, Tablet = 120 },
                HeightRequest = new OnIdiom<double> { Phone = 80, Tablet = 120 }
            };
            // "Image" resolves against the context inherited from the frame, which is the card's
            // item.
            offerImage.SetBinding(Image.SourceProperty, new Binding("Image", BindingMode.TwoWay));
            cardLayout.Children.Add(offerImage);

            var captionLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.LightGray,
                Padding = new OnIdiom<Thickness>
                {
                    Phone = new Thickness(0, 10, 10, 10),
                    Tablet = new Thickness(0, 20, 20, 20)
                }
            };

            var captionLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = new OnIdiom<double> { Phone = 16, Tablet = 26 }
            };
            captionLabel.SetBinding(Label.TextProperty, new Binding("Caption", BindingMode.TwoWay));
            captionLayout.Children.Add(captionLabel);

            // The arrow's source is a fixed file and has no binding, so it is the same on every
            // card.
            var forwardImage = new Image
            {
                Source = ImageSource.FromFile("forward.png"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = new OnIdiom<double> { Phone = 20, Tablet = 50 },
                HeightRequest = new OnIdiom<double> { Phone = 20, Tablet = 50 }
            };
            captionLayout.Children.Add(forwardImage);

            cardLayout.Children.Add(captionLayout);
            carouselFrame.Content = cardLayout;
            // Nesting runs content, then frame, then stack, with the caption bar added after the
            // image so it renders below it.
            content.Content = carouselFrame;
            return content;
        }
    }
}
