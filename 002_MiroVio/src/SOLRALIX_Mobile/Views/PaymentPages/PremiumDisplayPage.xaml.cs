using Acr.UserDialogs;
using MiroVio.icare_api_services;
using MiroVio.Models;
using MiroVio.Quotes;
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
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PremiumDisplayPage : PopupPage
    {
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

        public PremiumDisplayPage()
        {
            InitializeComponent();
            Discount.Text = UserProfile.CurrencyPrefixCode + " " + Math.Round(App.Quote.QuoteDiscounts, 2) + " " + UserProfile.CurrencySuffixCode;
            Premium.Text = UserProfile.CurrencyPrefixCode + " " + Math.Round(App.Quote.QuoteAmount, 2) + " " + UserProfile.CurrencySuffixCode;
            Si.Text = UserProfile.CurrencyPrefixCode + " " + Math.Round(Convert.ToDouble(App.Quote.sum_insured), 2) + " " + UserProfile.CurrencySuffixCode;
            Payable.Text = UserProfile.CurrencyPrefixCode + " " + Math.Round(App.Quote.QuotePayable, 2) + " " + UserProfile.CurrencySuffixCode;
        }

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

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("", "Sorry, cannot start transaction. Please check your network & try again", "OK");
                return;
            }
            UserDialogs.Instance.ShowLoading("Loading");
            await App.RestApi.OfflineProcessForQuote_afterwards(App.Quote);
            ProductProposalModel productProposalModel = new ProductProposalModel()
            {
                remark = "Submitted From Offline mode",
                insure_amount = App.Quote.sum_insured,
                net_premium = App.Quote.NetPremium,
                pool_risk = App.Quote.RiskPool,
                population_risk = App.Quote.risk_factor,
                pc_comm_amt = App.Quote.percentage_val,
                open_cover_type = App.Quote.open_cover_type,
                is_open_cover = string.IsNullOrEmpty(App.Quote.is_open_cover) || App.Quote.is_open_cover == "0" ? "N" : "Y",
                is_policy_covered = string.IsNullOrEmpty(App.Quote.is_policy_covered) || App.Quote.is_policy_covered == "0" ? "N" : "Y",

                risk_data = App.ProductProposalViewModel.ProductProposal.risk_data,
                currency_code = App.Quote.CommissionAmount,
                is_trader = str_is_trader,
                agent_id = SQliteManager.getAgent().member_code,
                contribution = str_contribution,
                vat_amt = Vatamt,
                branch_id = UserProfile.BranchId,
                quote_expiry_date = App.Quote.ExpiryDate,
                online_quote_id = App.Quote.OnlineUniqueID,
                is_external_customer = string.IsNullOrEmpty(App.Quote.IsExternal) ? "F" : "L"
            };

            Retry quoteTransactionRetry = new Retry(CloseQuotationsRunner, new Counter(5), new WaitCounter(new NTimeSpan(0, 0, 5)));

            Api_Response api_Response = await quoteTransactionRetry.Start(default(Api_Response), productProposalModel, "retryquotestaus");


            if (api_Response != null)
            {
                UserDialogs.Instance.HideLoading();
            }

            switch (api_Response?.status_code)
            {
                case 200:
                case 201:
                    {
                        try
                        {
                            string folderName = UserProfile.email_id;
                            string pdfFilename = productProposalModel.policy_no + ".pdf";

                            var folder = api_Response.policy_url;
                            var dataToBeSaved = api_Response.file_data;

                            var folderPath = await GetQuotePdf(folderName, pdfFilename, dataToBeSaved, folder);

                            await Navigation.PopPopupAsync();
                            await Navigation.PushAsync(new SuccessPage(productProposalModel.policy_no, productProposalModel.customer_code,
                                productProposalModel.email, api_Response.is_trans_offline == "Y", productProposalModel.insure_amount, folderPath, true));
                        }
                        catch (Exception exception)
                        {
                            await Navigation.PopPopupAsync();
                            await Navigation.PushAsync(new TransactionFailedPage(productProposalModel.policy_no));
                        }
                    }
                    break;

                case 302:
                    {
                        await Navigation.PopPopupAsync();
                        await Navigation.PushAsync(new TransactionFailedPage(productProposalModel.policy_no));
                    }
                    break;

                case 2009:
                    {
                        await Navigation.PopPopupAsync();
                        await Navigation.PushAsync(new TransactionFailedPage(productProposalModel.policy_no));
                    }
                    break;
                case 2000:
                    {
                        await Navigation.PopPopupAsync();
                        await Navigation.PushAsync(new TransactionFailedPage(productProposalModel.policy_no));
                    }
                    break;
                case 102:
                    {
                        await Navigation.PopPopupAsync();
                        await Navigation.PushAsync(new TransactionFailedPage(productProposalModel.policy_no));
                    }
                    break;

                default:
                    {
                        await Navigation.PopPopupAsync();
                        await Navigation.PushAsync(new TransactionFailedPage(productProposalModel.policy_no));
                    }
                    break;
            }
        }
        public async Task<string> GetQuotePdf(string folderName, string pdfFilename, string data, string quotePdfPath)
        {
            //Lets create bytes of our PDF file with base64 formatted string
            var bytes = Convert.FromBase64String(data);

            var folderPath = IHELPER.DependencyService.Get<IHELPER.ISaveAndOpenPdfProvider>().SavePdf(quotePdfPath, pdfFilename, folderName, bytes);

            return folderPath;
        }

        private async void CancelBtn_OnClicked(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading("Loading");
            try
            {
                Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            }
            catch (Exception ex)
            {

            }
            await Navigation.PopPopupAsync();
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Validating contact information
        /// </summary>
        private void validate_contact_info()
        {
            contact_info columns = SQliteManager.get_contact_info();
            phone_no = columns.phone;
            if (columns.email == null || columns.email == "" || columns.email == "undefined" || columns.email == " " || columns.email == "null")
            {
                DisplayAlert("", "Email not available. Please enter your email in your customer information.", "Ok");
            }
            email = columns.email;
        }
    }
}
