/*
 * Builds the claim-details popup in code: shared label styles, bottom slide animation, close
 * header, detail rows and documents list.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace MiroVio.Views {
    public partial class ClaimsDetailsPage : Rg.Plugins.Popup.Pages.PopupPage {

        private void InitializeComponent() {
            var darkText = Color.FromHex("#333");
            var lightGrey = Color.FromHex("#f1f4f5");
            var smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            var heading = new Style(typeof(Label));
            heading.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
            heading.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            heading.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            heading.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = darkText });
            heading.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 10, 0, 5) });

            var headingTablet = new Style(typeof(Label));
            headingTablet.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 28d });
            headingTablet.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            headingTablet.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            headingTablet.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = darkText });
            headingTablet.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 10, 0, 5) });

            var subHeading = new Style(typeof(Label));
            subHeading.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = smallSize });
            subHeading.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = darkText });

            var subHeadingTablet = new Style(typeof(Label));
            subHeadingTablet.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 24d });
            subHeadingTablet.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = darkText });

            var info = new Style(typeof(Label));
            info.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = smallSize });
            info.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = darkText });

            var infoTablet = new Style(typeof(Label));
            infoTablet.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 24d });
            infoTablet.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = darkText });

            var frameStyle = new Style(typeof(Frame));
            frameStyle.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = true });
            frameStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            frameStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 5f });
            frameStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 10) });

            var underline = new Style(typeof(BoxView));
            underline.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 2d });
            underline.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 1000d });
            underline.Setters.Add(new Setter { Property = BoxView.ColorProperty, Value = lightGrey });
            underline.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            underline.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 0, 5) });

            var resources = new ResourceDictionary();
            resources.Add("Heading", heading);
            resources.Add("HeadingTablet", headingTablet);
            resources.Add("SubHeading", subHeading);
            resources.Add("SubHeadingTablet", subHeadingTablet);
            resources.Add("Info", info);
            resources.Add("InfoTablet", infoTablet);
            resources.Add("Frame", frameStyle);
            resources.Add("Underline", underline);
            Resources = resources;

            Animation = new MoveAnimation {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom,
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };

            Label Caption(string text) => new Label {
                Text = text,
                Style = new OnIdiom<Style> { Phone = subHeading, Tablet = subHeadingTablet }
            };

            Label Value() => new Label {
                Style = new OnIdiom<Style> { Phone = info, Tablet = infoTablet }
            };

            StackLayout Pair(View caption, View value) {
                var pair = new StackLayout { Orientation = StackOrientation.Horizontal };
                pair.Children.Add(caption);
                pair.Children.Add(value);
                return pair;
            }

            StackLayout DetailRow(int row, View content, bool underlined) {
                var detail = new StackLayout();
                Grid.SetRow(detail, row);
                detail.Children.Add(content);
                if (underlined) {
                    detail.Children.Add(new BoxView { Style = underline });
                }
                return detail;
            }

            var rootLayout = new AbsoluteLayout();
            var mainStack = new StackLayout();
            var scrollView = new ScrollView {
                Padding = new OnIdiom<Thickness> { Phone = new Thickness(10, 10, 10, 10), Tablet = new Thickness(20, 20, 20, 10) }
            };
            var contentStack = new StackLayout { BackgroundColor = lightGrey };

            MainFrame = new Frame {
                HasShadow = true,
                Padding = new Thickness(0),
                CornerRadius = 5,
                BackgroundColor = lightGrey
            };
            AbsoluteLayout.SetLayoutBounds(MainFrame, new Rectangle(0.45, 0.25, 0.95, 0.95));
            AbsoluteLayout.SetLayoutFlags(MainFrame, AbsoluteLayoutFlags.All);

            var header = new StackLayout {
                Margin = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Padding = new OnIdiom<Thickness> { Phone = new Thickness(10, 10, 10, 10), Tablet = new Thickness(20, 20, 20, 10) }
            };
            header.Children.Add(new Label {
                Text = "Claim Details",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#0B1E60"),
                FontSize = new OnIdiom<double> { Phone = 18, Tablet = 30 }
            });
            var closeImage = new Image {
                Source = "close2.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = new OnIdiom<double> { Phone = 30, Tablet = 60 },
                HeightRequest = new OnIdiom<double> { Phone = 30, Tablet = 60 }
            };
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += Close_OnTapped;
            closeImage.GestureRecognizers.Add(closeTap);
            header.Children.Add(closeImage);
            mainStack.Children.Add(header);

            contentStack.Children.Add(new Label {
                Text = "Claim Details",
                Style = new OnIdiom<Style> { Phone = heading, Tablet = headingTablet }
            });

            var detailsGrid = new Grid {
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(3, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            Name = Value();
            detailsGrid.Children.Add(DetailRow(0, Pair(Caption("Claimant:"), Name), true));

            Date = Value();
            detailsGrid.Children.Add(DetailRow(1, Pair(Caption("Claim Date:"), Date), true));

            RegNo = Value();
            RegNoStack = DetailRow(2, Pair(Caption("Vehicle Reg No:"), RegNo), true);
            detailsGrid.Children.Add(RegNoStack);

            Product = Value();
            detailsGrid.Children.Add(DetailRow(3, Pair(Caption("Product:"), Product), true));

            var narrationCaption = Caption("Narration:");
            Grid.SetColumn(narrationCaption, 0);
            Narration = Value();
            Grid.SetColumn(Narration, 1);
            var narrationGrid = new Grid {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                }
            };
            narrationGrid.Children.Add(narrationCaption);
            narrationGrid.Children.Add(Narration);
            var narrationStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            narrationStack.Children.Add(narrationGrid);
            detailsGrid.Children.Add(DetailRow(4, narrationStack, true));

            Status = Value();
            detailsGrid.Children.Add(DetailRow(5, Pair(Caption("Status:"), Status), false));

            DetailsFrame = new Frame {
                Style = frameStyle,
                Padding = new OnIdiom<Thickness> { Phone = new Thickness(15, 15, 15, 15), Tablet = new Thickness(20, 20, 20, 20) },
                Content = detailsGrid
            };
            contentStack.Children.Add(DetailsFrame);

            contentStack.Children.Add(new Label {
                Text = "Claim Documents",
                Style = new OnIdiom<Style> { Phone = heading, Tablet = headingTablet }
            });

            DocsList = new SfListView {
                AutoFitMode = AutoFitMode.Height,
                IsScrollBarVisible = false,
                Margin = new Thickness(0),
                SelectionBackgroundColor = Color.Transparent,
                IsVisible = false
            };
            DocsList.ItemTapped += DocsList_ItemTapped;
            DocsList.ItemTemplate = new DataTemplate(new DocsListTemplateLoader().LoadDataTemplate);
            contentStack.Children.Add(DocsList);

            NoDocs = new Label {
                Text = "No documents were attached to the claim",
                IsVisible = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = new OnIdiom<double> { Phone = 14, Tablet = 24 }
            };
            contentStack.Children.Add(NoDocs);

            scrollView.Content = contentStack;
            mainStack.Children.Add(scrollView);
            MainFrame.Content = mainStack;
            rootLayout.Children.Add(MainFrame);
            Content = rootLayout;
        }
    }
}
