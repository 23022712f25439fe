/*
 * Builds the payment page's view tree in code: registers phone and tablet styles, then stacks
 * product, extra premium, delivery, referral and button sections in a scroll view, binding
 * controls to context paths and wiring their events to the page's handlers.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MiroVio.Views.PaymentPages
{
    /// <summary>
    /// Payment page view .
    /// All payment activities are carried out through this page
    /// </summary>
    public partial class PaymentPage : ContentPage
    {
        private Label ProductName, lPCurrency, totalAmount, SumInsText, SiCurr, Si, merchantKey, invoiceAmount, sendInvoice, orderCode, emailOrMobileNumber, lPID, lCurren, polType, delivYN, referBranch, custBranch, lPAmount;
        private Frame ProductFrame, additPrem, DeliveryFrame, ReferralFrame;
        private Picker ExtraPremPicker, delvOpt, ppickupbranch, refBranch, refAgent;
        private Entry extraPrem, grossPremiumId;
        private Editor entdelAddress;
        private StackLayout sPostalAddress, sBranch;
        private Grid gContainer;
        private SfCheckBox Branch, Agent;
        private Button CancelBtn, btnPay;
        private DatePicker startDate;

        /// <summary>
        /// A hidden stack keeps invoice and payment bindings live without showing them; the pay
        /// button has both a Clicked handler and a bound command.
        /// </summary>
        private void InitializeComponent()
        {
            var frameStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter {Property = VisualElement.BackgroundColorProperty, Value = Color.White},
                    new Setter {Property = Frame.CornerRadiusProperty, Value = 5f},
                    new Setter {Property = Layout.PaddingProperty, Value = new Thickness(10, 10, 10, 10)}
                }
            };
            var frameStyleTablet = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter {Property = VisualElement.BackgroundColorProperty, Value = Color.White},
                    new Setter {Property = Frame.CornerRadiusProperty, Value = 5f},
                    new Setter {Property = Layout.PaddingProperty, Value = new Thickness(20, 20, 20, 20)}
                }
            };
            var subTitle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 12d},
                    new Setter {Property = Label.TextColorProperty, Value = Color.FromHex("#333")},
                    new Setter {Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand},
                    new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold}
                }
            };
            var subTitleTablet = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 24d},
                    new Setter {Property = Label.TextColorProperty, Value = Color.FromHex("#333")},
                    new Setter {Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand},
                    new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold}
                }
            };
            var dataLabel = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 20d},
                    new Setter {Property = Label.TextColorProperty, Value = Color.FromHex("#0b1e60")},
                    new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold}
                }
            };
            var dataLabelTablet = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 28d},
                    new Setter {Property = Label.TextColorProperty, Value = Color.FromHex("#0b1e60")},
                    new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold}
                }
            };
            var underline = new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter {Property = VisualElement.HeightRequestProperty, Value = 2d},
                    new Setter {Property = VisualElement.WidthRequestProperty, Value = 1000d},
                    new Setter {Property = BoxView.ColorProperty, Value = Color.FromHex("#f1f4f5")},
                    new Setter {Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand},
                    new Setter {Property = View.MarginProperty, Value = new Thickness(0, 5, 0, 5)}
                }
            };
            var headingLabel = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand},
                    new Setter {Property = Label.TextColorProperty, Value = Color.FromHex("#0b1e60")},
                    new Setter {Property = Label.FontSizeProperty, Value = 16d},
                    new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold}
                }
            };
            var headingLabelTablet = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand},
                    new Setter {Property = Label.TextColorProperty, Value = Color.FromHex("#0b1e60")},
                    new Setter {Property = Label.FontSizeProperty, Value = 28d},
                    new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold}
                }
            };

            Resources = new ResourceDictionary();
            Resources.Add("FrameStyle", frameStyle);
            Resources.Add("FrameStyleTablet", frameStyleTablet);
            Resources.Add("SubTitle", subTitle);
            Resources.Add("SubTitleTablet", subTitleTablet);
            Resources.Add("DataLabel", dataLabel);
            Resources.Add("DataLabelTablet", dataLabelTablet);
            Resources.Add("Underline", underline);
            Resources.Add("HeadingLabel", headingLabel);
            Resources.Add("HeadingLabelTablet", headingLabelTablet);

            BackgroundColor = Color.FromHex("#f1f4f5");
            Title = "SOLRALIX GH Mobile";

            // Product summary
            var productLabel = new Label
            {
                Text = "PRODUCT",
                Style = new OnIdiom<Style>
                {
                    Phone = subTitle,
                    Tablet = subTitleTablet
                }
            };
            ProductName = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = new OnIdiom<Style>
                {
                    Phone = dataLabel,
                    Tablet = dataLabelTablet
                }
            };
            var premiumLabel = new Label
            {
                Text = "PREMIUM",
                Style = new OnIdiom<Style>
                {
                    Phone = subTitle,
                    Tablet = subTitleTablet
                }
            };
            lPCurrency = new Label
            {
                Style = new OnIdiom<Style>
                {
                    Phone = dataLabel,
                    Tablet = dataLabelTablet
                }
            };
            totalAmount = new Label();
            totalAmount.SetBinding(Label.TextProperty, new Binding("TotalAmount", BindingMode.TwoWay));
            totalAmount.Style = new OnIdiom<Style>
            {
                Phone = dataLabel,
                Tablet = dataLabelTablet
            };
            SumInsText = new Label
            {
                Style = subTitle,
                Text = "SUM INSURED"
            };
            SiCurr = new Label { Style = dataLabel };
            Si = new Label { Style = dataLabel };
            ProductFrame = new Frame
            {
                Style = frameStyle,
                Content = new StackLayout
                {
                    Children =
                    {
                        productLabel,
                        ProductName,
                        new BoxView { Style = underline },
                        premiumLabel,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                lPCurrency,
                                totalAmount
                            }
                        },
                        new BoxView { Style = underline },
                        SumInsText,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                SiCurr,
                                Si
                            }
                        }
                    }
                }
            };

            // Extra premium
            ExtraPremPicker = new Picker
            {
                Title = "Choose option",
                FontSize = 14,
                WidthRequest = 200
            };
            ExtraPremPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("ExtraPremOptions"));
            ExtraPremPicker.SetBinding(Picker.SelectedItemProperty, new Binding("PaymentLogJson.EXTRA_PREM_OPTION"));
            ExtraPremPicker.SelectedIndexChanged += ExtraPremPicker_OnSelectedIndexChanged;
            extraPrem = new Entry
            {
                FontSize = 14,
                IsVisible = false,
                Keyboard = Keyboard.Numeric,
                Placeholder = "Enter extra premium amount"
            };
            extraPrem.SetBinding(Entry.TextProperty,
                new Binding("PaymentLogJson.EXTRA_PREM", BindingMode.TwoWay));
            extraPrem.Unfocused += ExtraPrem_OnUnfocused;
            additPrem = new Frame
            {
                Style = frameStyle,
                IsVisible = false,
                Content = new StackLayout
                {
                    Children =
                    {
                        new Label
                        {
                            Style = headingLabel,
                            Text = "Extra Premium"
                        },
                        new Label
                        {
                            Margin = new Thickness(0, 10, 0, 0),
                            TextColor = Color.FromHex("#333"),
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 14,
                            Text = "Is there any extra premium?"
                        },
                        ExtraPremPicker,
                        extraPrem
                    }
                }
            };

            // Delivery
            delvOpt = new Picker
            {
                Title = "Choose option",
                WidthRequest = 200
            };
            delvOpt.SelectedIndexChanged += DelvOpt_OnSelectedIndexChanged;
            delvOpt.SetBinding(Picker.ItemsSourceProperty, new Binding("DeliveryOptions", BindingMode.TwoWay));
            delvOpt.SetBinding(Picker.SelectedIndexProperty, new Binding("SelectedDelIndex", BindingMode.TwoWay));
            delvOpt.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedDelivery", BindingMode.TwoWay));
            entdelAddress = new Editor
            {
                HeightRequest = 80,
                WidthRequest = 100,
                BackgroundColor = Color.FromRgb(229, 231, 233)
            };
            entdelAddress.SetBinding(Editor.TextProperty, new Binding("PaymentLogJson.ADDRESS", BindingMode.TwoWay));
            entdelAddress.Unfocused += EntdelAddress_OnUnfocused;
            sPostalAddress = new StackLayout
            {
                IsVisible = false,
                Children =
                {
                    new Label
                    {
                        Text = "Address",
                        TextColor = Color.FromHex("#333")
                    },
                    entdelAddress
                }
            };
            ppickupbranch = new Picker
            {
                Title = "Select pickup branch",
                WidthRequest = 200
            };
            ppickupbranch.SetBinding(Picker.ItemsSourceProperty, new Binding("Branches"));
            ppickupbranch.SetBinding(Picker.SelectedItemProperty,
                new Binding("PaymentLogJson.BRANCH", BindingMode.TwoWay));
            ppickupbranch.SelectedIndexChanged += Ppickupbranch_OnSelectedIndexChanged;
            ppickupbranch.ItemDisplayBinding = new Binding("NAME", BindingMode.TwoWay);
            sBranch = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsVisible = false,
                Children = { ppickupbranch }
            };
            gContainer = new Grid
            {
                IsVisible = true,
                BackgroundColor = Color.White
            };
            gContainer.Children.Add(sPostalAddress);
            gContainer.Children.Add(sBranch);
            DeliveryFrame = new Frame
            {
                Style = frameStyle,
                Content = new StackLayout
                {
                    Children =
                    {
                        new Label
                        {
                            Style = headingLabel,
                            Text = "Delivery"
                        },
                        new Label
                        {
                            Margin = new Thickness(0, 10, 0, 0),
                            TextColor = Color.FromHex("#333"),
                            FontAttributes = FontAttributes.Bold,
                            Text = "How do you want to obtain your policy documents?",
                            FontSize = new OnIdiom<double>
                            {
                                Phone = 14,
                                Tablet = 28
                            }
                        },
                        delvOpt,
                        gContainer
                    }
                }
            };

            // Referral
            Branch = new SfCheckBox
            {
                IsChecked = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 5,
                CheckedColor = Color.FromHex("#0b1e60"),
                UncheckedColor = Color.FromHex("#0b1e60")
            };
            Branch.StateChanged += Branch_StateChanged;
            var branchStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        Text = "Branch",
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        TextColor = Color.FromHex("#333"),
                        FontSize = new OnIdiom<double>
                        {
                            Phone = 14,
                            Tablet = 28
                        }
                    },
                    Branch
                }
            };
            Grid.SetColumn(branchStack, 0);
            Agent = new SfCheckBox
            {
                IsChecked = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 5,
                CheckedColor = Color.FromHex("#0b1e60"),
                UncheckedColor = Color.FromHex("#0b1e60")
            };
            Agent.StateChanged += Agent_StateChanged;
            var agentStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        Text = "Agent",
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        TextColor = Color.FromHex("#333"),
                        FontSize = new OnIdiom<double>
                        {
                            Phone = 14,
                            Tablet = 28
                        }
                    },
                    Agent
                }
            };
            Grid.SetColumn(agentStack, 1);
            var referralGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            referralGrid.Children.Add(branchStack);
            referralGrid.Children.Add(agentStack);

            refBranch = new Picker
            {
                WidthRequest = 200,
                Title = "Select branch",
                IsVisible = false
            };
            refBranch.SelectedIndexChanged += RefBranch_OnSelectedIndexChanged;
            refBranch.SetBinding(Picker.ItemsSourceProperty, new Binding("Branches", BindingMode.TwoWay));
            refBranch.SetBinding(Picker.SelectedItemProperty, new Binding("PaymentLogJson.REFERRAL", BindingMode.TwoWay));
            refBranch.ItemDisplayBinding = new Binding("NAME", BindingMode.TwoWay);
            refAgent = new Picker
            {
                WidthRequest = 200,
                Title = "Select agent",
                IsVisible = false
            };
            refAgent.SelectedIndexChanged += RefBranch_OnSelectedIndexChanged;
            refAgent.SetBinding(Picker.ItemsSourceProperty, new Binding("Agents", BindingMode.TwoWay));
            refAgent.SetBinding(Picker.SelectedItemProperty, new Binding("PaymentLogJson.REFERRAL", BindingMode.TwoWay));
            refAgent.ItemDisplayBinding = new Binding("NAME", BindingMode.TwoWay);
            ReferralFrame = new Frame
            {
                Style = frameStyle,
                Content = new StackLayout
                {
                    Children =
                    {
                        new Label
                        {
                            Text = "Referral",
                            Style = new OnIdiom<Style>
                            {
                                Phone = headingLabel,
                                Tablet = headingLabelTablet
                            }
                        },
                        new Label
                        {
                            Margin = new Thickness(0, 10, 0, 0),
                            TextColor = Color.FromHex("#333"),
                            FontAttributes = FontAttributes.Bold,
                            Text = "Who referred you to buy from our app? Select if any",
                            FontSize = new OnIdiom<double>
                            {
                                Phone = 14,
                                Tablet = 28
                            }
                        },
                        referralGrid,
                        refBranch,
                        refAgent
                    }
                }
            };

            // Buttons
            CancelBtn = new Button
            {
                TextColor = Color.White,
                BackgroundColor = Color.FromRgb(244, 67, 54),
                CornerRadius = 30,
                Text = "CANCEL",
                FontSize = new OnIdiom<double>
                {
                    Phone = 14,
                    Tablet = 24
                }
            };
            CancelBtn.Clicked += CancelBtn_OnClicked;
            Grid.SetColumn(CancelBtn, 0);
            btnPay = new Button
            {
                Text = "Pay Now",
                BackgroundColor = Color.FromRgb(99, 210, 64),
                CornerRadius = 30,
                TextColor = Color.White,
                FontSize = new OnIdiom<double>
                {
                    Phone = 14,
                    Tablet = 24
                }
            };
            Grid.SetColumn(btnPay, 1);
            btnPay.Clicked += BtnPay_OnClicked;
            btnPay.SetBinding(Button.CommandProperty, new Binding("CardPayCommand"));
            btnPay.SetBinding(VisualElement.IsEnabledProperty, new Binding("NotIsBusy"));
            var buttonGrid = new Grid
            {
                Margin = new Thickness(0, 20, 0, 10),
                VerticalOptions = LayoutOptions.EndAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            buttonGrid.Children.Add(CancelBtn);
            buttonGrid.Children.Add(btnPay);

            // Hidden data holders
            emailOrMobileNumber = new Label();
            emailOrMobileNumber.SetBinding(Label.TextProperty, new Binding("InvoiceJson.emailOrMobileNumber", BindingMode.TwoWay));
            merchantKey = new Label();
            merchantKey.SetBinding(Label.TextProperty, new Binding("InvoiceJson.merchantKey", BindingMode.TwoWay));
            invoiceAmount = new Label();
            invoiceAmount.SetBinding(Label.TextProperty, new Binding("InvoiceJson.amount", BindingMode.TwoWay));
            sendInvoice = new Label();
            sendInvoice.SetBinding(Label.TextProperty, new Binding("InvoiceJson.sendInvoice", BindingMode.TwoWay));
            orderCode = new Label();
            orderCode.SetBinding(Label.TextProperty, new Binding("InvoiceJson.orderCode", BindingMode.TwoWay));
            grossPremiumId = new Entry();
            grossPremiumId.SetBinding(Entry.TextProperty, new Binding("GrossPremium.data.ID"));
            grossPremiumId.TextChanged += GrossPremiumId_OnTextChanged;
            lPID = new Label { IsVisible = false };
            lPID.SetBinding(Label.TextProperty, new Binding("PayData.ID", BindingMode.TwoWay));
            startDate = new DatePicker();
            startDate.SetBinding(DatePicker.DateProperty, new Binding("StartDate", BindingMode.TwoWay));
            lCurren = new Label
            {
                FontSize = 22,
                TextColor = Color.FromRgb(191, 149, 0)
            };
            polType = new Label();
            polType.SetBinding(Label.TextProperty, new Binding("PolicyType", BindingMode.TwoWay));
            delivYN = new Label();
            delivYN.SetBinding(Label.TextProperty, new Binding("PaymentLogJson.DELIV_YN", BindingMode.TwoWay));
            referBranch = new Label();
            referBranch.SetBinding(Label.TextProperty, new Binding("PaymentLogJson.REFERRAL", BindingMode.TwoWay));
            custBranch = new Label();
            custBranch.SetBinding(Label.TextProperty, new Binding("PaymentLogJson.BRANCH", BindingMode.TwoWay));
            lPAmount = new Label { TextColor = Color.FromHex("#0b1e60") };
            lPAmount.SetBinding(Label.TextProperty, new Binding("PayData.PREMIUM", BindingMode.TwoWay));
            var hiddenStack = new StackLayout
            {
                IsVisible = false,
                Children =
                {
                    emailOrMobileNumber,
                    merchantKey,
                    invoiceAmount,
                    sendInvoice,
                    orderCode,
                    grossPremiumId,
                    lPID,
                    startDate,
                    lCurren,
                    polType,
                    delivYN,
                    referBranch,
                    custBranch,
                    lPAmount
                }
            };

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(10, 10, 10, 10),
                    Children =
                    {
                        ProductFrame,
                        new Label(),
                        additPrem,
                        new Label(),
                        DeliveryFrame,
                        new Label(),
                        ReferralFrame,
                        buttonGrid,
                        hiddenStack
                    }
                }
            };
        }
    }
}
