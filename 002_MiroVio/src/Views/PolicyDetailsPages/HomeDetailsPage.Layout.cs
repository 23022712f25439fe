/*
 * Builds a popup in code that slides up from the bottom and shows personal and policy details as
 * captioned rows inside two framed cards.
 */
namespace MiroVio.Views.PolicyDetailsPages {
    using Rg.Plugins.Popup.Animations;
    using Rg.Plugins.Popup.Enums;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    
    
    public partial class HomeDetailsPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        /// <summary>
        /// Registers each value label under a name and stores it in a field so other code can fill
        /// in its text; tapping the close image calls Close_OnTapped.
        /// </summary>
        private void InitializeComponent() {
            var darkText = Color.FromHex("#333");
            var lightGrey = Color.FromHex("#f1f4f5");

            var headingStyle = new Style(typeof(Label));
            headingStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            headingStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            headingStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = darkText });
            headingStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 10, 0, 5) });

            var subHeadingStyle = new Style(typeof(Label));
            subHeadingStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = darkText });

            var infoStyle = new Style(typeof(Label));
            infoStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = darkText });

            var frameStyle = new Style(typeof(Frame));
            frameStyle.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = true });
            frameStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(15, 15, 15, 15) });
            frameStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            frameStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 5f });
            frameStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 10) });

            var underlineStyle = new Style(typeof(BoxView));
            underlineStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 2.0 });
            underlineStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 1000.0 });
            underlineStyle.Setters.Add(new Setter { Property = BoxView.ColorProperty, Value = lightGrey });
            underlineStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            underlineStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 0, 5) });

            this.Resources = new ResourceDictionary {
                { "Heading", headingStyle },
                { "SubHeading", subHeadingStyle },
                { "Info", infoStyle },
                { "Frame", frameStyle },
                { "Underline", underlineStyle }
            };

            this.Animation = new MoveAnimation {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom,
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };

            var mainFrame = new Frame();
            var personalFrame = new Frame();
            var policyFrame = new Frame();
            var nameLabel = new Label();
            var mobileLabel = new Label();
            var emailLabel = new Label();
            var occupationLabel = new Label();
            var policyNoLabel = new Label();
            var coverLabel = new Label();
            var currencyLabel = new Label();
            var startDateLabel = new Label();
            var endDateLabel = new Label();
            var buildingLabel = new Label();
            var contentLabel = new Label();
            var buildingLocationLabel = new Label();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, Element element) {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null) {
                    element.StyleId = name;
                }
            }

            Register("MainFrame", mainFrame);
            Register("PersonalFrame", personalFrame);
            Register("Name", nameLabel);
            Register("Mobile", mobileLabel);
            Register("Email", emailLabel);
            Register("Occupation", occupationLabel);
            Register("PolicyFrame", policyFrame);
            Register("PolicyNo", policyNoLabel);
            Register("Cover", coverLabel);
            Register("Currency", currencyLabel);
            Register("StartDate", startDateLabel);
            Register("EndDate", endDateLabel);
            Register("Building", buildingLabel);
            Register("Content", contentLabel);
            Register("BuildingLocation", buildingLocationLabel);

            this.MainFrame = mainFrame;
            this.PersonalFrame = personalFrame;
            this.Name = nameLabel;
            this.Mobile = mobileLabel;
            this.Email = emailLabel;
            this.Occupation = occupationLabel;
            this.PolicyFrame = policyFrame;
            this.PolicyNo = policyNoLabel;
            this.Cover = coverLabel;
            this.Currency = currencyLabel;
            this.StartDate = startDateLabel;
            this.EndDate = endDateLabel;
            this.Building = buildingLabel;
            this.Content = contentLabel;
            this.BuildingLocation = buildingLocationLabel;

            StackLayout CreateRow(int row, string caption, Label valueLabel, bool underlined) {
                var line = new StackLayout { Orientation = StackOrientation.Horizontal };
                line.Children.Add(new Label {
                    Style = subHeadingStyle,
                    Text = caption,
                    FontSize = new OnIdiom<double> { Phone = 12, Tablet = 20 }
                });
                valueLabel.Style = infoStyle;
                valueLabel.FontSize = new OnIdiom<double> { Phone = 12, Tablet = 20 };
                line.Children.Add(valueLabel);

                var cell = new StackLayout();
                Grid.SetRow(cell, row);
                cell.Children.Add(line);
                if (underlined) {
                    cell.Children.Add(new BoxView { Style = underlineStyle });
                }
                return cell;
            }

            Grid CreateGrid(int rowCount) {
                var grid = new Grid { RowSpacing = new OnIdiom<double> { Phone = 10, Tablet = 20 } };
                for (int i = 0; i < rowCount; i++) {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                }
                return grid;
            }

            // Header with title and close button
            var titleLabel = new Label {
                Text = "Policy Details",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#0B1E60"),
                FontSize = new OnIdiom<double> { Phone = 18, Tablet = 28 }
            };

            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += this.Close_OnTapped;
            var closeImage = new Image {
                Source = "close2.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = new OnIdiom<double> { Phone = 30, Tablet = 60 },
                HeightRequest = new OnIdiom<double> { Phone = 30, Tablet = 60 }
            };
            closeImage.GestureRecognizers.Add(closeTap);

            var header = new StackLayout {
                Padding = new Thickness(10, 10, 10, 10),
                Margin = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White
            };
            header.Children.Add(titleLabel);
            header.Children.Add(closeImage);

            // Personal details
            var personalGrid = CreateGrid(4);
            personalGrid.Children.Add(CreateRow(0, "Name:", nameLabel, true));
            personalGrid.Children.Add(CreateRow(1, "Contact No:", mobileLabel, true));
            personalGrid.Children.Add(CreateRow(2, "Email:", emailLabel, true));
            personalGrid.Children.Add(CreateRow(3, "Occupation:", occupationLabel, true));
            personalFrame.Style = frameStyle;
            personalFrame.Content = personalGrid;

            // Policy details
            var policyGrid = CreateGrid(8);
            policyGrid.Children.Add(CreateRow(0, "Policy No:", policyNoLabel, true));
            policyGrid.Children.Add(CreateRow(1, "Cover:", coverLabel, true));
            policyGrid.Children.Add(CreateRow(2, "Currency:", currencyLabel, true));
            policyGrid.Children.Add(CreateRow(3, "Start Date:", startDateLabel, true));
            policyGrid.Children.Add(CreateRow(4, "End Date:", endDateLabel, true));
            policyGrid.Children.Add(CreateRow(5, "Building value:", buildingLabel, true));
            policyGrid.Children.Add(CreateRow(6, "Content value:", contentLabel, true));
            policyGrid.Children.Add(CreateRow(7, "Location of Building:", buildingLocationLabel, false));
            policyFrame.Style = frameStyle;
            policyFrame.Content = policyGrid;

            var details = new StackLayout { BackgroundColor = lightGrey };
            details.Children.Add(new Label {
                Style = headingStyle,
                Text = "Personal Details",
                FontSize = new OnIdiom<double> { Phone = 14, Tablet = 24 }
            });
            details.Children.Add(personalFrame);
            details.Children.Add(new Label {
                Style = headingStyle,
                Text = "Policy Details",
                FontSize = new OnIdiom<double> { Phone = 14, Tablet = 24 }
            });
            details.Children.Add(policyFrame);

            var scrollView = new ScrollView { Content = details };

            var mainStack = new StackLayout();
            mainStack.Children.Add(header);
            mainStack.Children.Add(scrollView);

            mainFrame.HasShadow = true;
            mainFrame.Padding = new Thickness(10, 10, 10, 10);
            mainFrame.CornerRadius = 5f;
            mainFrame.BackgroundColor = lightGrey;
            mainFrame.Content = mainStack;
            AbsoluteLayout.SetLayoutBounds(mainFrame, new Rectangle(0.45, 0.25, 0.95, 0.95));
            AbsoluteLayout.SetLayoutFlags(mainFrame, AbsoluteLayoutFlags.All);

            var absoluteLayout = new AbsoluteLayout();
            absoluteLayout.Children.Add(mainFrame);

            this.SetValue(ContentPage.ContentProperty, absoluteLayout);
        }
    }
}
