/*
 * Builds the premium popup's whole layout in code. It creates a dictionary of styles, a header
 * with a title and a close image, four framed rows that each pair an icon and caption with
 * currency and amount labels, and a Cancel and a Buy now button. Sizes come from Idiom, which
 * picks the phone or the tablet value. Resources must be assigned before the row helpers run,
 * because they look styles up by key.
 */
using Acr.UserDialogs;
using MiroVio.Models;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.PaymentPages
{
    public partial class PremiumDisplayPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// These views are kept in fields so other members of the class can reach them after
        /// InitializeComponent builds them.
        /// </summary>
        private Frame MainFrame;
        private Image CloseBtn;
        private Frame PremiumFrame;
        private Label PremiumCurrencyLabel;
        private Label Premium;
        private Frame DiscountFrame;
        private Label Discount;
        private Frame PayableFrame;
        private Label Payable;
        private Frame SiFrame;
        private Label SiCurrencyLabel;
        private Label Si;
        private Button CancelBtn;

        /// <summary>
        /// The close image's tap and the Cancel button both go to CancelBtn_OnClicked. The card
        /// sits in an AbsoluteLayout at proportional bounds 0.5, 0.3, 0.9, 0.85, so it is centred
        /// horizontally and takes 90% of the width and 85% of the height.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "BackButton", ButtonStyle(Color.FromHex("#F44336"), 16) },
                { "BackButtonTablet", ButtonStyle(Color.FromHex("#F44336"), 24) },
                { "ContinueButton", ButtonStyle(Color.FromHex("#63D240"), 16) },
                { "ContinueButtonTablet", ButtonStyle(Color.FromHex("#63D240"), 24) },
                {
                    "FrameStyle", new Style(typeof(Frame))
                    {
                        Setters =
                        {
                            new Setter { Property = Frame.CornerRadiusProperty, Value = 5f },
                            new Setter { Property = Frame.HasShadowProperty, Value = true }
                        }
                    }
                },
                {
                    "ImageStyle", new Style(typeof(Image))
                    {
                        Setters =
                        {
                            new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand },
                            new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                        }
                    }
                },
                {
                    "ListLabelStyle", new Style(typeof(Label))
                    {
                        Setters =
                        {
                            new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                            new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                        }
                    }
                },
                {
                    "MoneyStackStyle", new Style(typeof(StackLayout))
                    {
                        Setters =
                        {
                            new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal },
                            new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                            new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand }
                        }
                    }
                },
                {
                    "CurrencyStyle", new Style(typeof(Label))
                    {
                        Setters = { new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold } }
                    }
                },
                {
                    "MoneyStyle", new Style(typeof(Label))
                    {
                        Setters = { new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold } }
                    }
                }
            };

            var headerLabel = new Label
            {
                Text = "Premium",
                TextColor = Color.FromHex("#0B1E60"),
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 0, -3),
                FontSize = Idiom(14d, 28d)
            };
            var underlineGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            underlineGrid.Children.Add(new BoxView { BackgroundColor = Color.FromHex("#0B1E60"), HeightRequest = 4 }, 0, 0);

            var titleGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(200) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            titleGrid.Children.Add(new StackLayout { Margin = new Thickness(0), Children = { headerLabel, underlineGrid } }, 0, 0);

            var header = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            header.Children.Add(titleGrid, new Rectangle(0, 0, 0.35, 0.8), AbsoluteLayoutFlags.All);

            CloseBtn = new Image { Source = "close2.png" };
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += CancelBtn_OnClicked;
            CloseBtn.GestureRecognizers.Add(closeTap);
            header.Children.Add(CloseBtn, new Rectangle(1, 0, 40, 40), AbsoluteLayoutFlags.PositionProportional);

            PremiumCurrencyLabel = StyledLabel("CurrencyStyle", 18, 24);
            Premium = StyledLabel("MoneyStyle", 18, 24);
            PremiumFrame = AmountFrame("cash.png", CaptionLabel("Premium", 18, 24, false), PremiumCurrencyLabel, Premium);

            Discount = StyledLabel("MoneyStyle", 18, 24);
            DiscountFrame = AmountFrame("discount.png",
                CaptionStack(CaptionLabel("Online", 18, 24, false), CaptionLabel("Discount", 18, 24, false)),
                StyledLabel("CurrencyStyle", 18, 24), Discount);

            Payable = StyledLabel("MoneyStyle", 16, 24);
            PayableFrame = AmountFrame("cash_hand.png",
                CaptionStack(CaptionLabel("Premium", 16, 24, true), CaptionLabel("Payable", 16, 24, true)),
                StyledLabel("CurrencyStyle", 20, 24), Payable);

            SiCurrencyLabel = StyledLabel("CurrencyStyle", 18, 24);
            Si = StyledLabel("MoneyStyle", 18, 24);
            SiFrame = AmountFrame("si.png",
                CaptionStack(CaptionLabel("Sum", 16, 24, false), CaptionLabel("Insured", 16, 24, false)),
                SiCurrencyLabel, Si);

            var body = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            var amounts = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { PremiumFrame, DiscountFrame, PayableFrame, SiFrame }
            };
            body.Children.Add(amounts, 0, 0);

            CancelBtn = new Button
            {
                Text = "Cancel",
                Style = Idiom((Style)Resources["BackButton"], (Style)Resources["BackButtonTablet"])
            };
            CancelBtn.Clicked += CancelBtn_OnClicked;

            var buyButton = new Button
            {
                Text = "Buy now",
                Style = Idiom((Style)Resources["ContinueButton"], (Style)Resources["ContinueButtonTablet"])
            };
            buyButton.Clicked += Button_OnClicked;

            var buttons = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.EndAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                RowDefinitions = { new RowDefinition { Height = new GridLength(50) } }
            };
            buttons.Children.Add(CancelBtn, 0, 0);
            buttons.Children.Add(buyButton, 1, 0);
            body.Children.Add(buttons, 0, 1);

            MainFrame = new Frame
            {
                CornerRadius = 5,
                Padding = Idiom(new Thickness(10), new Thickness(20, 20, 20, 10)),
                Content = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Children = { header, body }
                }
            };

            var root = new AbsoluteLayout();
            root.Children.Add(MainFrame, new Rectangle(0.5, 0.3, 0.9, 0.85), AbsoluteLayoutFlags.All);
            Content = root;
        }

        private static T Idiom<T>(T phone, T tablet)
        {
            // OnIdiom<T> converts implicitly to T, giving the value for the current device idiom.
            return new OnIdiom<T> { Phone = phone, Tablet = tablet };
        }

        private static Style ButtonStyle(Color background, double fontSize)
        {
            return new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.TextColorProperty, Value = Color.White },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = background },
                    new Setter { Property = Button.CornerRadiusProperty, Value = 4 },
                    new Setter { Property = Button.FontSizeProperty, Value = fontSize }
                }
            };
        }

        private Label StyledLabel(string styleKey, double phoneSize, double tabletSize)
        {
            // Indexing Resources throws if the key is absent, so this needs InitializeComponent's
            // dictionary already assigned.
            return new Label
            {
                Style = (Style)Resources[styleKey],
                FontSize = Idiom(phoneSize, tabletSize)
            };
        }

        private Label CaptionLabel(string text, double phoneSize, double tabletSize, bool bold)
        {
            Label label = StyledLabel("ListLabelStyle", phoneSize, tabletSize);
            label.Text = text;
            if (bold)
            {
                // This is set locally on top of ListLabelStyle, which sets no font attributes.
                label.FontAttributes = FontAttributes.Bold;
            }
            return label;
        }

        private static StackLayout CaptionStack(Label top, Label bottom)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { top, bottom }
            };
        }

        private Frame AmountFrame(string imageSource, View caption, Label currencyLabel, Label amountLabel)
        {
            var image = new Image
            {
                Style = (Style)Resources["ImageStyle"],
                Source = imageSource,
                WidthRequest = Idiom(30d, 50d),
                HeightRequest = Idiom(30d, 50d)
            };
            var money = new StackLayout
            {
                Style = (Style)Resources["MoneyStackStyle"],
                Children = { currencyLabel, amountLabel }
            };
            // The row reads left to right as icon, caption, then the money stack, which
            // MoneyStackStyle pushes to the end.
            return new Frame
            {
                Style = (Style)Resources["FrameStyle"],
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { image, caption, money }
                }
            };
        }

    }
}
