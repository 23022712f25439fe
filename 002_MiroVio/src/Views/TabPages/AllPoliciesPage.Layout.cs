/*
 * Builds the policies tab in code: it registers phone and tablet styles as resources, then places
 * a header, a pull-to-refresh policy list, a busy spinner and an empty-state frame in one
 * proportional absolute layout, each bound to view-model properties.
 */
using Newtonsoft.Json;
using MiroVio.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Json;
using Rg.Plugins.Popup.Services;
using SfPullToRefresh = Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh;
using MiroVio.Models;
using Syncfusion.ListView.XForms;
using Acr.UserDialogs;

namespace MiroVio.Views.TabPages
{
    public partial class AllPoliciesPage : ContentView
    {

        public ActivityIndicator BusyIndicator;
        public SfListView ProdList;
        public SfPullToRefresh pullToRefresh;
        public Frame NoPoliciesFrame;

        private void InitializeComponent()
        {
            var headingColor = Color.FromRgb(11, 30, 96);
            var pageColor = Color.FromRgb(245, 245, 245);

            var dataLabels = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.FontSizeProperty, Value = 12d }
                }
            };
            var dataLabelsTablet = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.FontSizeProperty, Value = 28d }
                }
            };
            var extrasCardStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 5f },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(10, 10, 10, 10) }
                }
            };
            var descLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = 15d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand }
                }
            };
            var descLabelStyleTablet = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = 26d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand }
                }
            };
            var statusLabelStyleTablet = new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = 20d } }
            };
            var statusLabelStyle = new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = 10d } }
            };
            var smallHeadingStyle = new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = 10d } }
            };
            var smallHeadingStyleTablet = new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = 22d } }
            };
            var policyLabelStyleTablet = new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = 28d } }
            };
            var policyLabelStyle = new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = 14d } }
            };
            var imageStyle = new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 20d },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d }
                }
            };
            var imageStyleTablet = new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d }
                }
            };
            var headingLabelStyleTablet = new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = 28d } }
            };
            var headingLabelStyle = new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = 18d } }
            };

            Resources = new ResourceDictionary
            {
                { "DataLabels", dataLabels },
                { "DataLabelsTablet", dataLabelsTablet },
                { "ExtrasCardStyle", extrasCardStyle },
                { "DescLabelStyle", descLabelStyle },
                { "DescLabelStyleTablet", descLabelStyleTablet },
                { "StatusLabelStyleTablet", statusLabelStyleTablet },
                { "StatusLabelStyle", statusLabelStyle },
                { "SmallHeadingStyle", smallHeadingStyle },
                { "SmallHeadingStyleTablet", smallHeadingStyleTablet },
                { "PolicyLabelStyleTablet", policyLabelStyleTablet },
                { "PolicyLabelStyle", policyLabelStyle },
                { "ImageStyle", imageStyle },
                { "ImageStyleTablet", imageStyleTablet },
                { "HeadingLabelStyleTablet", headingLabelStyleTablet },
                { "HeadingLabelStyle", headingLabelStyle }
            };

            BackgroundColor = pageColor;

            // Header
            var headingLabel = new Label
            {
                Text = "My Policies",
                TextColor = headingColor,
                FontAttributes = FontAttributes.Bold,
                Style = new OnIdiom<Style> { Phone = headingLabelStyle, Tablet = headingLabelStyleTablet }
            };

            var underlineGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(35) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            var underline = new BoxView { BackgroundColor = headingColor, HeightRequest = 3 };
            Grid.SetColumn(underline, 0);
            underlineGrid.Children.Add(underline);

            var headerLayout = new StackLayout
            {
                Padding = new OnIdiom<Thickness>
                {
                    Phone = new Thickness(10, 10, 10, 10),
                    Tablet = new Thickness(20, 20, 20, 10)
                }
            };
            headerLayout.Children.Add(headingLabel);
            headerLayout.Children.Add(underlineGrid);
            AbsoluteLayout.SetLayoutBounds(headerLayout, new Rectangle(0, 0, 1, 0.1));
            AbsoluteLayout.SetLayoutFlags(headerLayout, AbsoluteLayoutFlags.All);

            // Policy list
            ProdList = new SfListView
            {
                AutoFitMode = AutoFitMode.Height,
                IsScrollBarVisible = false,
                Margin = new Thickness(0),
                SelectionBackgroundColor = Color.Transparent,
                ItemSize = new OnIdiom<double> { Phone = 100, Tablet = 500 }
            };
            ProdList.SetBinding(VisualElement.IsVisibleProperty, "PoliciesIsVisible");
            ProdList.SetBinding(SfListView.ItemsSourceProperty, "Policies");
            ProdList.SetBinding(SfListView.SelectedItemProperty, "SelectedPolicy", BindingMode.TwoWay);
            ProdList.ItemTapped += ProdList_OnItemTapped;

            pullToRefresh = new SfPullToRefresh
            {
                TransitionMode = Syncfusion.SfPullToRefresh.XForms.TransitionType.Push,
                ProgressStrokeWidth = 4,
                ProgressStrokeColor = headingColor
            };
            pullToRefresh.Refreshing += PullToRefresh_OnRefreshing;
            AbsoluteLayout.SetLayoutFlags(pullToRefresh, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(pullToRefresh, new Rectangle(0, 1, 1, 0.9));
            pullToRefresh.PullableContent = ProdList;

            // Busy indicator
            BusyIndicator = new ActivityIndicator { Color = headingColor };
            AbsoluteLayout.SetLayoutFlags(BusyIndicator, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(BusyIndicator, new Rectangle(0.5, 0.1, 25, 25));
            BusyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsRefreshing", BindingMode.TwoWay);

            // Shown when there are no policies
            var refreshImage = new Image { HorizontalOptions = LayoutOptions.CenterAndExpand };
            refreshImage.SetBinding(Image.SourceProperty, "ImageSource", BindingMode.TwoWay);
            AbsoluteLayout.SetLayoutBounds(refreshImage, new Rectangle(0.5, 0.3, 0.5, 0.5));
            AbsoluteLayout.SetLayoutFlags(refreshImage, AbsoluteLayoutFlags.All);
            var refreshTap = new TapGestureRecognizer();
            refreshTap.SetBinding(TapGestureRecognizer.CommandProperty, "RefreshPolicyCommand");
            refreshImage.GestureRecognizers.Add(refreshTap);

            var noPoliciesLabel = new Label
            {
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = new OnIdiom<double> { Phone = 12, Tablet = 24 }
            };
            noPoliciesLabel.SetBinding(Label.TextProperty, "PolText", BindingMode.TwoWay);
            AbsoluteLayout.SetLayoutFlags(noPoliciesLabel, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(noPoliciesLabel, new Rectangle(0, 1, 0.9, 0.2));

            var noPoliciesLayout = new AbsoluteLayout();
            noPoliciesLayout.Children.Add(refreshImage);
            noPoliciesLayout.Children.Add(noPoliciesLabel);

            NoPoliciesFrame = new Frame
            {
                Padding = new Thickness(10, 10, 10, 10),
                CornerRadius = 5,
                BackgroundColor = pageColor,
                HasShadow = false,
                Content = noPoliciesLayout
            };
            NoPoliciesFrame.SetBinding(VisualElement.IsVisibleProperty, "NoPoliciesIsVisible");
            AbsoluteLayout.SetLayoutBounds(NoPoliciesFrame, new Rectangle(0.5, 0.5, 0.9, 0.25));
            AbsoluteLayout.SetLayoutFlags(NoPoliciesFrame, AbsoluteLayoutFlags.All);

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(headerLayout);
            rootLayout.Children.Add(pullToRefresh);
            rootLayout.Children.Add(BusyIndicator);
            rootLayout.Children.Add(NoPoliciesFrame);

            ProdList.ItemTemplate = new DataTemplate(CreatePolicyCell);

            Content = rootLayout;
        }

    }

    public class PolicyStatusToEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int status = System.Convert.ToInt32(value);
            // Only status 2 disables; any other value, such as 0 or 5, enables, and a null value
            // converts to 0, so it enables too.
            return status != 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Back-conversion always yields null.
            return null;
        }
    }
}
