/*
 * Builds the quote form in code: registers named controls, creates phone and tablet styles, binds
 * fields to PaPremium, and binds Submit to QuoteCommand.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Border;

namespace MiroVio.Views.QuotePages
{
    public partial class PAQuotePage : ContentPage
    {
        private Frame FormFrame;
        private Entry FullName;
        private Entry Contact;
        private Entry EMail;
        private Picker WorkPicker;
        private Picker CurrencyPicker;
        /// <summary>
        /// Never shown; bound two-way to PaPremium.CURRENCY.
        /// </summary>
        private Label CurrencyLabel;
        private StDatePicker StartDate;
        private StDatePicker EndDate;

        private void InitializeComponent()
        {
            Style ByIdiom(Style phone, Style tablet) => new OnIdiom<Style> { Phone = phone, Tablet = tablet };

            var brandColor = new Color(0.04313725605607033, 0.11764705926179886, 0.3764705955982208, 1.0);

            var formWrap = new Frame();
            var name = new Entry();
            var contact = new Entry();
            var mail = new Entry();
            var workPicker = new Picker();
            var currencyPicker = new Picker();
            var currencyLabel = new Label();
            var startDate = new StDatePicker();
            var endDate = new StDatePicker();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("FormFrame", formWrap);
            if (formWrap.StyleId == null)
                formWrap.StyleId = "FormFrame";
            nameScope.RegisterName("FullName", name);
            if (name.StyleId == null)
                name.StyleId = "FullName";
            nameScope.RegisterName("Contact", contact);
            if (contact.StyleId == null)
                contact.StyleId = "Contact";
            nameScope.RegisterName("EMail", mail);
            if (mail.StyleId == null)
                mail.StyleId = "EMail";
            nameScope.RegisterName("WorkPicker", workPicker);
            if (workPicker.StyleId == null)
                workPicker.StyleId = "WorkPicker";
            nameScope.RegisterName("CurrencyPicker", currencyPicker);
            if (currencyPicker.StyleId == null)
                currencyPicker.StyleId = "CurrencyPicker";
            nameScope.RegisterName("CurrencyLabel", currencyLabel);
            if (currencyLabel.StyleId == null)
                currencyLabel.StyleId = "CurrencyLabel";
            nameScope.RegisterName("StartDate", startDate);
            if (startDate.StyleId == null)
                startDate.StyleId = "StartDate";
            nameScope.RegisterName("EndDate", endDate);
            if (endDate.StyleId == null)
                endDate.StyleId = "EndDate";
            FormFrame = formWrap;
            FullName = name;
            Contact = contact;
            EMail = mail;
            WorkPicker = workPicker;
            CurrencyPicker = currencyPicker;
            CurrencyLabel = currencyLabel;
            StartDate = startDate;
            EndDate = endDate;

            // Page resources
            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = 14d });
            var entryStyleTablet = new Style(typeof(Entry));
            entryStyleTablet.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = 28d });

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray });
            var labelStyleTablet = new Style(typeof(Label));
            labelStyleTablet.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 28d });
            labelStyleTablet.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DarkGray });

            var headingLabelStyleTablet = new Style(typeof(Label));
            headingLabelStyleTablet.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 28d });
            var headingLabelStyle = new Style(typeof(Label));
            headingLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });

            var btnPhoneStyle = new Style(typeof(SfButton));
            btnPhoneStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 18d });
            var btnTabletStyle = new Style(typeof(SfButton));
            btnTabletStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 24d });

            var imageStyle = new Style(typeof(Image));
            imageStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 20d });
            imageStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d });
            var imageStyleTablet = new Style(typeof(Image));
            imageStyleTablet.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 50d });
            imageStyleTablet.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d });

            var editorStyle = new Style(typeof(Editor));
            editorStyle.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = 12d });
            editorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 130d });
            var editorStyleTablet = new Style(typeof(Editor));
            editorStyleTablet.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = 22d });
            editorStyleTablet.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 200d });

            var gridStyle = new Style(typeof(Grid));
            gridStyle.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 10d });
            var gridStyleTablet = new Style(typeof(Grid));
            gridStyleTablet.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 40d });

            var resources = new ResourceDictionary();
            resources.Add("EntryStyle", entryStyle);
            resources.Add("EntryStyleTablet", entryStyleTablet);
            resources.Add("LabelStyle", labelStyle);
            resources.Add("LabelStyleTablet", labelStyleTablet);
            resources.Add("HeadingLabelStyleTablet", headingLabelStyleTablet);
            resources.Add("HeadingLabelStyle", headingLabelStyle);
            resources.Add("BtnPhoneStyle", btnPhoneStyle);
            resources.Add("BtnTabletStyle", btnTabletStyle);
            resources.Add("ImageStyle", imageStyle);
            resources.Add("ImageStyleTablet", imageStyleTablet);
            resources.Add("EditorStyle", editorStyle);
            resources.Add("EditorStyleTablet", editorStyleTablet);
            resources.Add("GridStyle", gridStyle);
            resources.Add("GridStyleTablet", gridStyleTablet);
            Resources = resources;

            BackgroundColor = new Color(0.9607843160629272, 0.9607843160629272, 0.9607843160629272, 1.0);

            // Title view
            var titleLabel = new Label
            {
                Text = "SOLRALIX GH Mobile",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            titleLabel.Style = ByIdiom(
                (Style)Application.Current.Resources["PhoneLabel"],
                (Style)Application.Current.Resources["TabletLabel"]);
            NavigationPage.SetTitleView(this, titleLabel);

            // Heading
            var headingLabel = new Label
            {
                Text = "Personal Accident Quote",
                TextColor = brandColor,
                FontAttributes = FontAttributes.Bold
            };
            headingLabel.Style = ByIdiom(headingLabelStyle, headingLabelStyleTablet);

            var underlineGrid = new Grid();
            underlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
            underlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var underline = new BoxView
            {
                BackgroundColor = brandColor,
                HeightRequest = 3.0
            };
            Grid.SetColumn(underline, 0);
            underlineGrid.Children.Add(underline);

            var headingStack = new StackLayout { Margin = new Thickness(0.0, 0.0, 0.0, 20.0) };
            headingStack.Children.Add(headingLabel);
            headingStack.Children.Add(underlineGrid);

            // Form grid
            var formGrid = new Grid();
            formGrid.Style = ByIdiom(gridStyle, gridStyleTablet);
            for (int i = 0; i < 8; i++)
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            Label FieldLabel(string text)
            {
                var label = new Label { Text = text };
                label.Style = ByIdiom(labelStyle, labelStyleTablet);
                return label;
            }

            // Full name
            var nameStack = new StackLayout();
            Grid.SetRow(nameStack, 0);
            nameStack.Children.Add(FieldLabel("FULL NAME"));
            name.SetBinding(Entry.TextProperty, "PaPremium.FULL_NAME");
            name.Style = ByIdiom(entryStyle, entryStyleTablet);
            nameStack.Children.Add(name);
            formGrid.Children.Add(nameStack);

            // Contact number
            var contactStack = new StackLayout();
            Grid.SetRow(contactStack, 1);
            contactStack.Children.Add(FieldLabel("CONTACT NUMBER"));
            contact.SetBinding(Entry.TextProperty, "PaPremium.PHONE");
            contact.Keyboard = Keyboard.Numeric;
            contact.Style = ByIdiom(entryStyle, entryStyleTablet);
            contactStack.Children.Add(contact);
            formGrid.Children.Add(contactStack);

            // E-mail
            var mailStack = new StackLayout();
            Grid.SetRow(mailStack, 2);
            mailStack.Children.Add(FieldLabel("EMAIL"));
            mail.SetBinding(Entry.TextProperty, new Binding("PaPremium.EMAIL", BindingMode.TwoWay));
            mail.Keyboard = Keyboard.Email;
            mail.Style = ByIdiom(entryStyle, entryStyleTablet);
            mailStack.Children.Add(mail);
            formGrid.Children.Add(mailStack);

            // Type of work
            var workStack = new StackLayout();
            Grid.SetRow(workStack, 3);
            workStack.Children.Add(FieldLabel("TYPE OF WORK"));
            workPicker.SetBinding(Picker.ItemsSourceProperty, "Job");
            workPicker.SetBinding(Picker.SelectedItemProperty, "PaPremium.WORK_NATURE");
            workStack.Children.Add(workPicker);
            formGrid.Children.Add(workStack);

            // Sum insured
            var sum = new Entry();
            var sumStack = new StackLayout();
            Grid.SetRow(sumStack, 4);
            sumStack.Children.Add(FieldLabel("SUM INSURED"));
            sum.SetBinding(Entry.TextProperty, "PaPremium.SUM_INSURED");
            sum.Keyboard = Keyboard.Numeric;
            sum.Style = ByIdiom(entryStyle, entryStyleTablet);
            sumStack.Children.Add(sum);
            formGrid.Children.Add(sumStack);

            // Currency
            var currencyPickerStack = new StackLayout();
            Grid.SetRow(currencyPickerStack, 5);
            currencyPickerStack.Children.Add(FieldLabel("CURRENCY"));
            currencyPicker.ItemDisplayBinding = new Binding("NAME");
            currencyPicker.WidthRequest = 140.0;
            currencyPicker.SetBinding(Picker.ItemsSourceProperty, "Curren");
            currencyPicker.SelectedIndexChanged += CurrencyPicker_SelectedIndexChanged;
            currencyPickerStack.Children.Add(currencyPicker);
            currencyLabel.IsVisible = false;
            currencyLabel.SetBinding(Label.TextProperty, new Binding("PaPremium.CURRENCY", BindingMode.TwoWay));
            currencyPickerStack.Children.Add(currencyLabel);
            formGrid.Children.Add(currencyPickerStack);

            // Start date
            var startDateStack = new StackLayout();
            Grid.SetRow(startDateStack, 6);
            startDateStack.Children.Add(FieldLabel("START DATE"));
            startDate.SetBinding(StDatePicker.DateProperty, new Binding("PaPremium.START_DATE", BindingMode.TwoWay));
            startDateStack.Children.Add(startDate);
            formGrid.Children.Add(startDateStack);

            // End date
            var endDateStack = new StackLayout();
            Grid.SetRow(endDateStack, 7);
            endDateStack.Children.Add(FieldLabel("END DATE"));
            endDate.SetBinding(StDatePicker.DateProperty, new Binding("PaPremium.END_DATE", BindingMode.TwoWay));
            endDateStack.Children.Add(endDate);
            formGrid.Children.Add(endDateStack);

            var scroll = new ScrollView { Content = formGrid };

            formWrap.HasShadow = true;
            formWrap.Padding = new Thickness(20.0, 40.0, 20.0, 20.0);
            formWrap.CornerRadius = 5f;
            formWrap.BackgroundColor = Color.White;
            formWrap.Content = scroll;

            var bottomstack = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(20.0, 0.0, 20.0, 20.0)
            };
            bottomstack.Children.Add(headingStack);
            bottomstack.Children.Add(formWrap);

            // Submit button
            var submit = new SfButton();
            submit.SetValue(View.VerticalOptionsProperty, LayoutOptions.EndAndExpand);
            submit.SetValue(SfButton.BackgroundColorProperty, brandColor);
            submit.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            submit.SetValue(SfBorder.CornerRadiusProperty, new Thickness(0.0));
            submit.SetValue(SfButton.TextProperty, "Submit");
            submit.SetValue(SfButton.TextColorProperty, Color.White);
            submit.SetValue(SfButton.FontSizeProperty, 18d);
            submit.SetValue(SfButton.FontAttributesProperty, FontAttributes.Bold);
            submit.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 0.0, -2.0));
            submit.SetValue(VisualElement.HeightRequestProperty, 50d);
            submit.SetBinding(SfButton.CommandProperty, new Binding("QuoteCommand", BindingMode.OneWay));
            submit.Style = ByIdiom(btnPhoneStyle, btnTabletStyle);

            var root = new StackLayout { Padding = new Thickness(0.0, 20.0, 0.0, 0.0) };
            root.Children.Add(bottomstack);
            root.Children.Add(submit);

            Content = root;
        }
    }
}
