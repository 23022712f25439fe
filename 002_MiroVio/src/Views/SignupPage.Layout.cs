/*
 * Builds the signup page's controls in code, binding each form field to SignupData and the button
 * to SignUpCommand. IdiomStyle picks phone or tablet styles, which FindStyle looks up in page
 * resources first.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;

namespace MiroVio.Views
{
    public partial class SignupPage : ContentPage
    {
        private StDatePicker DateOfBirth;
        private StackLayout Gender;
        private Entry Password;
        private Entry ConfirmPassword;
        private Frame FormFrame;

        /// <summary>
        /// Resources must be set before any IdiomStyle call, because FindStyle reads the page
        /// dictionary first.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "EntryStyle", new Style(typeof(Entry)) { Setters = { new Setter { Property = Entry.FontSizeProperty, Value = 14d } } } },
                { "EntryStyleTablet", new Style(typeof(Entry)) { Setters = { new Setter { Property = Entry.FontSizeProperty, Value = 28d } } } },
                { "LabelStyle", new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = 12d }, new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray } } } },
                { "LabelStyleTablet", new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = 28d }, new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray } } } },
                { "HeadingLabelStyleTablet", new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = 28d } } } },
                { "HeadingLabelStyle", new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = 18d } } } },
                { "BtnPhoneStyle", new Style(typeof(SfButton)) { Setters = { new Setter { Property = SfButton.FontSizeProperty, Value = 18d } } } },
                { "BtnTabletStyle", new Style(typeof(SfButton)) { Setters = { new Setter { Property = SfButton.FontSizeProperty, Value = 24d } } } },
                { "GridStyle", new Style(typeof(Grid)) { Setters = { new Setter { Property = Grid.RowSpacingProperty, Value = 10d } } } },
                { "GridStyleTablet", new Style(typeof(Grid)) { Setters = { new Setter { Property = Grid.RowSpacingProperty, Value = 40d } } } },
                { "Required", new Style(typeof(Label)) { Setters = { new Setter { Property = Label.TextProperty, Value = "*" }, new Setter { Property = Label.TextColorProperty, Value = Color.IndianRed } } } }
            };

            BackgroundColor = Color.FromHex("#F5F5F5");

            var titleLabel = new Label
            {
                Text = "SOLRALIX GH Mobile",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = IdiomStyle("PhoneLabel", "TabletLabel")
            };
            NavigationPage.SetTitleView(this, titleLabel);

            var headingLabel = new Label
            {
                Text = "Sign Up",
                TextColor = Color.FromHex("#0B1E60"),
                FontAttributes = FontAttributes.Bold,
                Style = IdiomStyle("HeadingLabelStyle", "HeadingLabelStyleTablet")
            };
            var underlineGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 35 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    new BoxView { BackgroundColor = Color.FromHex("#0B1E60"), HeightRequest = 3 }
                }
            };
            var headingStack = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 20),
                Children = { headingLabel, underlineGrid }
            };

            var formGrid = new Grid { Style = IdiomStyle("GridStyle", "GridStyleTablet") };
            for (int row = 0; row < 8; row++)
            {
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            }

            var firstNameEntry = new Entry { Style = IdiomStyle("EntryStyle", "EntryStyleTablet") };
            firstNameEntry.SetBinding(Entry.TextProperty, "SignupData.firstName");
            formGrid.Children.Add(new StackLayout { Children = { RequiredCaption("FIRST NAME"), firstNameEntry } }, 0, 0);

            var lastNameEntry = new Entry { Style = IdiomStyle("EntryStyle", "EntryStyleTablet") };
            lastNameEntry.SetBinding(Entry.TextProperty, "SignupData.lastName");
            formGrid.Children.Add(new StackLayout { Children = { RequiredCaption("LAST NAME"), lastNameEntry } }, 0, 1);

            DateOfBirth = new StDatePicker();
            DateOfBirth.SetBinding(StDatePicker.DateProperty, new Binding("SignupData.birthDate", BindingMode.TwoWay));
            formGrid.Children.Add(new StackLayout { Children = { RequiredCaption("DATE OF BIRTH"), DateOfBirth } }, 0, 2);

            var genderPicker = new Picker { WidthRequest = 140 };
            genderPicker.SetBinding(Picker.ItemsSourceProperty, "Gender");
            genderPicker.SetBinding(Picker.SelectedItemProperty, "SignupData.gender");
            Gender = new StackLayout
            {
                Children =
                {
                    new Label { Text = "GENDER", Style = IdiomStyle("LabelStyle", "LabelStyleTablet") },
                    genderPicker
                }
            };
            formGrid.Children.Add(Gender, 0, 3);

            var phoneEntry = new Entry { Keyboard = Keyboard.Numeric, Style = IdiomStyle("EntryStyle", "EntryStyleTablet") };
            phoneEntry.SetBinding(Entry.TextProperty, "SignupData.phoneNumber");
            formGrid.Children.Add(new StackLayout { Children = { RequiredCaption("PHONE NUMBER"), phoneEntry } }, 0, 4);

            var emailEntry = new Entry { Keyboard = Keyboard.Email, Style = IdiomStyle("EntryStyle", "EntryStyleTablet") };
            emailEntry.SetBinding(Entry.TextProperty, new Binding("SignupData.email", BindingMode.TwoWay));
            formGrid.Children.Add(new StackLayout
            {
                Children =
                {
                    new Label { Text = "EMAIL", Style = IdiomStyle("LabelStyle", "LabelStyleTablet") },
                    emailEntry
                }
            }, 0, 5);

            Password = new Entry { IsPassword = true, Style = IdiomStyle("EntryStyle", "EntryStyleTablet") };
            Password.SetBinding(Entry.TextProperty, "SignupData.password");
            formGrid.Children.Add(new StackLayout { Children = { RequiredCaption("PASSWORD"), Password } }, 0, 6);

            ConfirmPassword = new Entry { IsPassword = true, Style = IdiomStyle("EntryStyle", "EntryStyleTablet") };
            ConfirmPassword.Unfocused += ConfirmPassword_Unfocused;
            ConfirmPassword.SetBinding(Entry.TextProperty, "SignupData.confirmPassword");
            formGrid.Children.Add(new StackLayout { Children = { RequiredCaption("CONFIRM PASSWORD"), ConfirmPassword } }, 0, 7);

            FormFrame = new Frame
            {
                HasShadow = true,
                Padding = new Thickness(20, 40, 20, 20),
                BackgroundColor = Color.White,
                CornerRadius = 5,
                Content = new ScrollView
                {
                    VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                    Content = formGrid
                }
            };

            var signUpButton = new SfButton
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.FromHex("#0B1E60"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new Thickness(0),
                Text = "Sign Up",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 0, -2),
                HeightRequest = 50,
                Style = IdiomStyle("BtnPhoneStyle", "BtnTabletStyle")
            };
            signUpButton.SetBinding(SfButton.CommandProperty, "SignUpCommand");

            Content = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 0),
                Children =
                {
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Padding = new Thickness(20, 0, 20, 20),
                        Children = { headingStack, FormFrame }
                    },
                    signUpButton
                }
            };
        }

        private StackLayout RequiredCaption(string text)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label { Text = text, Style = IdiomStyle("LabelStyle", "LabelStyleTablet") },
                    new Label { Style = FindStyle("Required") }
                }
            };
        }

        private Style IdiomStyle(string phoneKey, string tabletKey)
        {
            // Both keys are looked up now, even though the OnIdiom value uses only one.
            return new OnIdiom<Style> { Phone = FindStyle(phoneKey), Tablet = FindStyle(tabletKey) };
        }

        private Style FindStyle(string key)
        {
            if (Resources.TryGetValue(key, out object value))
            {
                return (Style)value;
            }
            // This handles keys missing from the page dictionary, such as "PhoneLabel".
            return (Style)Application.Current.Resources[key];
        }

    }
}
