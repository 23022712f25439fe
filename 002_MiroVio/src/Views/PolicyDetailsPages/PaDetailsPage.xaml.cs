/*
 * Shows a bottom-sliding popup with the personal and policy details held in
 * Common.ExpandedPolicyDetails. InitializeComponent builds the whole layout in code and fills the
 * label fields, so the constructor must call it before binding those labels. Tapping the close
 * image pops the popup.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace MiroVio.Views.PolicyDetailsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaDetailsPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private Frame MainFrame;
        private Frame PersonalFrame;
        private Label Name;
        private Label Mobile;
        private Label Email;
        private Label Occupation;
        private Frame PolicyFrame;
        private Label WorkNature;
        private Label SI;
        private Label Currency;
        private Label StartDate;
        private Label EndDate;

        public PaDetailsPage()
        {
            // Must run first, because the label fields stay null until the layout is built.
            InitializeComponent();
            BindingContext = Common.ExpandedPolicyDetails;
            Name.SetBinding(Label.TextProperty, "PH_CUST_NAME");
            Mobile.SetBinding(Label.TextProperty, "PH_CUST_PHONE");
            Email.SetBinding(Label.TextProperty, "PH_CUST_EMAIL");
            Occupation.SetBinding(Label.TextProperty, "PH_OCCUPATION");
            // Set once instead of bound, and takes only the first risk entry; it ends up null if
            // the list is null or empty.
            WorkNature.Text = Common.ExpandedPolicyDetails.INS_PA_RISK?.FirstOrDefault()?.PR_WORK_NATURE;
            SI.SetBinding(Label.TextProperty, "PH_SI");
            Currency.SetBinding(Label.TextProperty, "PH_CUR_CODE");
            StartDate.SetBinding(Label.TextProperty, "FormattedStartDate");
            EndDate.SetBinding(Label.TextProperty, "FormattedEndDate");
        }
        private async void Close_OnTapped(object sender, EventArgs e)
        {
           // Removes the topmost popup from the popup navigation stack.
           await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Resources is assigned before any AddDetailRow call, because AddDetailRow looks up the
        /// styles by key.
        /// </summary>
        private void InitializeComponent()
        {
            var textColor = Color.FromHex("#333");
            var lightGrey = Color.FromHex("#f1f4f5");

            var headingStyle = new Style(typeof(Label));
            headingStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            headingStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            headingStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = textColor });
            headingStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 10, 0, 5) });

            var subHeadingStyle = new Style(typeof(Label));
            subHeadingStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = textColor });

            var infoStyle = new Style(typeof(Label));
            infoStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = textColor });

            var frameStyle = new Style(typeof(Frame));
            frameStyle.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = true });
            frameStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(15, 15, 15, 15) });
            frameStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            frameStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 5f });
            frameStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 10) });

            var underlineStyle = new Style(typeof(BoxView));
            underlineStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 2d });
            underlineStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 1000d });
            underlineStyle.Setters.Add(new Setter { Property = BoxView.ColorProperty, Value = lightGrey });
            underlineStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            underlineStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 0, 5) });

            Resources = new ResourceDictionary
            {
                { "Heading", headingStyle },
                { "SubHeading", subHeadingStyle },
                { "Info", infoStyle },
                { "Frame", frameStyle },
                { "Underline", underlineStyle }
            };

            Animation = new MoveAnimation
            {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom,
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };

            var titleLabel = new Label
            {
                Text = "Policy Details",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#0B1E60"),
                FontSize = ByIdiom(18, 28)
            };

            var closeImage = new Image
            {
                Source = "close2.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = ByIdiom(30, 60),
                HeightRequest = ByIdiom(30, 60)
            };
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += Close_OnTapped;
            closeImage.GestureRecognizers.Add(closeTap);

            var header = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 10),
                Margin = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children = { titleLabel, closeImage }
            };

            var personalGrid = CreateDetailsGrid(4);
            Name = AddDetailRow(personalGrid, 0, "Name:");
            Mobile = AddDetailRow(personalGrid, 1, "Contact No:");
            Email = AddDetailRow(personalGrid, 2, "Email:");
            Occupation = AddDetailRow(personalGrid, 3, "Occupation:");
            PersonalFrame = new Frame { Style = frameStyle, Content = personalGrid };

            var policyGrid = CreateDetailsGrid(5);
            WorkNature = AddDetailRow(policyGrid, 0, "Nature of work:");
            SI = AddDetailRow(policyGrid, 1, "Sum Insured:");
            Currency = AddDetailRow(policyGrid, 2, "Currency:");
            StartDate = AddDetailRow(policyGrid, 3, "Start Date:");
            EndDate = AddDetailRow(policyGrid, 4, "End Date:");
            PolicyFrame = new Frame { Style = frameStyle, Content = policyGrid };

            var body = new StackLayout
            {
                BackgroundColor = lightGrey,
                Children =
                {
                    new Label { Style = headingStyle, Text = "Personal Details", FontSize = ByIdiom(14, 24) },
                    PersonalFrame,
                    new Label { Style = headingStyle, Text = "Policy Details", FontSize = ByIdiom(14, 24) },
                    PolicyFrame
                }
            };

            MainFrame = new Frame
            {
                HasShadow = true,
                Padding = new Thickness(10, 10, 10, 10),
                CornerRadius = 5f,
                BackgroundColor = lightGrey,
                Content = new StackLayout
                {
                    Children = { header, new ScrollView { Content = body } }
                }
            };
            AbsoluteLayout.SetLayoutBounds(MainFrame, new Rectangle(0.45, 0.25, 0.95, 0.95));
            AbsoluteLayout.SetLayoutFlags(MainFrame, AbsoluteLayoutFlags.All);

            Content = new AbsoluteLayout { Children = { MainFrame } };
        }

        private static double ByIdiom(double phone, double tablet)
        {
            // The implicit conversion of OnIdiom picks the value for the current device idiom, for
            // example 18 on a phone and 28 on a tablet.
            return new OnIdiom<double> { Phone = phone, Tablet = tablet };
        }

        /// <summary>
        /// Every row gets an equal star height, so the rows share the grid's height evenly.
        /// </summary>
        private static Grid CreateDetailsGrid(int rowCount)
        {
            var grid = new Grid { RowSpacing = ByIdiom(10, 20) };
            for (var i = 0; i < rowCount; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            }
            return grid;
        }

        /// <summary>
        /// Returns the empty value label so the caller can keep it in a field and bind it later.
        /// </summary>
        private Label AddDetailRow(Grid grid, int row, string caption)
        {
            var captionLabel = new Label { Style = (Style)Resources["SubHeading"], Text = caption, FontSize = ByIdiom(12, 20) };
            var valueLabel = new Label { Style = (Style)Resources["Info"], FontSize = ByIdiom(12, 20) };
            var line = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { captionLabel, valueLabel }
            };
            var underline = new BoxView { Style = (Style)Resources["Underline"] };
            var cell = new StackLayout { Children = { line, underline } };
            // The row should be below the grid's rowCount for the cell to land in a defined row.
            Grid.SetRow(cell, row);
            grid.Children.Add(cell);
            return valueLabel;
        }
    }
}
