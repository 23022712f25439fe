/*
 * Builds the card template for the iOS landing page carousel. CreateCarouselItemTemplate returns a
 * DataTemplate whose factory builds a new card tree each time it runs. Each card is a rounded
 * frame holding an image bound to the item's Image, above a gray caption row with the item's
 * Caption and a fixed forward arrow. Phone and tablet sizes and styles are picked through OnIdiom,
 * and FindStyle resolves the styles from page resources before application resources. Tapping a
 * card runs TapCommand from the carousel's context, passing that card's item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiroVio.ViewModels;

using System;
using System.IO;

namespace MiroVio.Views.iOSPages
{
#pragma warning disable CA1001 // Types that own disposable fields should be disposable
    public partial class iOSLandingPage : ContentPage
#pragma warning restore CA1001 // Types that own disposable fields should be disposable
    {
        private Style FindStyle(string key)
        {
            // A page entry wins over an application entry with the same key. A page value under
            // the key that is not a Style yields null rather than falling through to the
            // application lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as Style;
            }

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            // Null here leaves that idiom's Style unset on the control.
            return null;
        }

        private DataTemplate CreateCarouselItemTemplate()
        {
            // The factory runs once for each realized item, so every card gets its own controls
            // and gesture. Both the phone and tablet style keys are looked up on each run.
            return new DataTemplate(() =>
            {
                var carouselFrame = new Frame
                {
                    StyleId = "CarouselFrame",
                    HorizontalOptions = LayoutOptions.Fill,
                    WidthRequest = 200,
                    Padding = new Thickness(0, 10, 0, 0),
                    HasShadow = false,
                    BorderColor = Color.LightGray,
                    IsClippedToBounds = true,
                    CornerRadius = 10,
                    BackgroundColor = Color.White
                };

                var cardLayout = new StackLayout();

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TapCommand", BindingMode.TwoWay));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: carouselFrame));
                // Rebinding the gesture's BindingContext makes TapCommand resolve against
                // Carousel's context instead of the item. The item still reaches the command
                // through CommandParameter, because the frame keeps the inherited item context.
                tapGesture.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: Carousel));
                cardLayout.GestureRecognizers.Add(tapGesture);

                var cardImage = new Image
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Style = new OnIdiom<Style>
                    {
                        Phone = FindStyle("CarouselImageStyle"),
                        Tablet = FindStyle("CarouselImageStyleTablet")
                    }
                };
                // Image and, below, Caption resolve against the item inherited from the template
                // root.
                cardImage.SetBinding(Image.SourceProperty, new Binding("Image", BindingMode.TwoWay));
                cardLayout.Children.Add(cardImage);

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
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    TextColor = Color.White,
                    Style = new OnIdiom<Style>
                    {
                        Phone = FindStyle("CarouselLabelStyle"),
                        Tablet = FindStyle("CarouselLabelStyleTablet")
                    }
                };
                captionLabel.SetBinding(Label.TextProperty, new Binding("Caption", BindingMode.TwoWay));
                captionLayout.Children.Add(captionLabel);

                // The arrow is 20 units square on phones and 50 on tablets.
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

                // The padded ContentView is the template root that receives the item as
                // BindingContext, and its 40-unit padding insets the card on every side.
                return new ContentView
                {
                    Padding = new Thickness(40),
                    Content = carouselFrame
                };
            });
        }
    }
}
