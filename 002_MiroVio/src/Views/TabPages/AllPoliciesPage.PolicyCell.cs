/*
 * Builds in code the list template for one insurance policy card, a ViewCell whose views take
 * their text, colours, images and visibility from properties of the item bound to the cell. The
 * card stacks a status badge, the product title, a premium and sum-insured row, a start and end
 * date row, and then one of two footers. The footer is either a single policy button or a motor
 * row that pairs that button with a Vehicle Assistance button, chosen by two boolean bindings on
 * the item. Small static helpers build the shared grids, separators and labels. FindStyle supplies
 * the button image styles, looking in page resources before application resources.
 */
using MiroVio.Models;

using Acr.UserDialogs;

using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.Buttons;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.TabPages
{
	public partial class AllPoliciesPage : ContentView
	{

		/// <summary>
		/// Each call creates a new view tree, so every cell owns its views. The bindings below set
		/// paths only and resolve against whatever item becomes the cell's BindingContext.
		/// </summary>
		private ViewCell CreatePolicyCell ()
		{
			var cell = new ViewCell ();

			var statusLabel = new Label {
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Center,
				FontSize = new OnIdiom<double> { Phone = 10, Tablet = 20 }
			};
			statusLabel.SetBinding (Label.TextColorProperty, "PolicyStatusTextColor");
			statusLabel.SetBinding (Label.TextProperty, "PolicyStatus");

			var statusFrame = new Frame {
				HasShadow = false,
				CornerRadius = 5,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Padding = new Thickness (5),
				Content = statusLabel
			};
			// The badge background binds on the frame, not the label, so the coloured area
			// includes the 5-unit padding around the text.
			statusFrame.SetBinding (VisualElement.BackgroundColorProperty, "PolicyStatusBackgroundColor");

			var policyLabel = new Label {
				Margin = new Thickness (0),
				FontAttributes = FontAttributes.Bold,
				FontSize = new OnIdiom<double> { Phone = 14, Tablet = 28 }
			};
			policyLabel.SetBinding (Label.TextProperty, "PH_PRD_NAME");
			policyLabel.SetBinding (Label.TextColorProperty, "PolicyTextColor");

			var titleLayout = new StackLayout {
				Children = { policyLabel, CreateSeparator () }
			};

			var amountsGrid = CreateTwoColumnGrid ();
			// The negative top margin pulls the row up against the 5-unit bottom margin of the
			// separator above it. The dates grid repeats this offset.
			amountsGrid.Margin = new Thickness (0, -5, 0, 0);

			var premiumLayout = new StackLayout {
				Children = {
					CreateHeadingLabel ("PREMIUM"),
					CreateValueLabel ("PH_PREM", new Thickness (0, -5, 0, 0))
				}
			};
			Grid.SetColumn (premiumLayout, 0);
			amountsGrid.Children.Add (premiumLayout);

			var sumInsuredLayout = new StackLayout {
				Children = {
					CreateHeadingLabel ("SUM INSURED"),
					CreateValueLabel ("PH_SI", new Thickness (0))
				}
			};
			Grid.SetColumn (sumInsuredLayout, 1);
			amountsGrid.Children.Add (sumInsuredLayout);

			var amountsLayout = new StackLayout {
				Children = { amountsGrid, CreateSeparator () }
			};

			var datesGrid = CreateTwoColumnGrid ();
			datesGrid.Margin = new Thickness (0, -5, 0, 0);

			var startDateLayout = new StackLayout {
				Margin = new Thickness (0),
				Children = {
					CreateHeadingLabel ("START DATE"),
					CreateValueLabel ("FormattedStartDate", new Thickness (0, -5, 0, 0))
				}
			};
			Grid.SetColumn (startDateLayout, 0);
			datesGrid.Children.Add (startDateLayout);

			var endDateLayout = new StackLayout {
				Children = {
					CreateHeadingLabel ("END DATE"),
					CreateValueLabel ("FormattedEndDate", new Thickness (0, -5, 0, 0))
				}
			};
			Grid.SetColumn (endDateLayout, 1);
			datesGrid.Children.Add (endDateLayout);

			var datesLayout = new StackLayout {
				Children = { datesGrid }
			};

			var policyButtonFrame = new Frame {
				Padding = new Thickness (10),
				CornerRadius = 5,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Content = CreatePolicyButtonContent ()
			};
			policyButtonFrame.SetBinding (Frame.HasShadowProperty, "FrameHasShadow");
			policyButtonFrame.SetBinding (VisualElement.BackgroundColorProperty, "PolicyButtonBackgroundColor");
			// This footer and motorGrid bind visibility to two separate properties. The item must
			// keep IsNotMotorComprehensive and IsMotorComprehensive opposite, or both footers show
			// or neither does.
			policyButtonFrame.SetBinding (VisualElement.IsVisibleProperty, "IsNotMotorComprehensive");

			var motorGrid = CreateTwoColumnGrid ();
			motorGrid.Padding = new Thickness (0);
			motorGrid.VerticalOptions = LayoutOptions.EndAndExpand;
			motorGrid.SetBinding (VisualElement.IsVisibleProperty, "IsMotorComprehensive");

			// CreatePolicyButtonContent is called again instead of reusing the first result,
			// because one view can have only one parent.
			var motorButtonFrame = new Frame {
				CornerRadius = 5,
				Padding = new Thickness (10),
				Content = CreatePolicyButtonContent ()
			};
			motorButtonFrame.SetBinding (VisualElement.BackgroundColorProperty, "PolicyButtonBackgroundColor");
			motorButtonFrame.SetBinding (Frame.HasShadowProperty, "FrameHasShadow");
			Grid.SetColumn (motorButtonFrame, 0);
			motorGrid.Children.Add (motorButtonFrame);

			var roadSideButton = new SfButton {
				TextColor = Color.Black,
				Text = "Vehicle Assistance",
				BackgroundColor = Color.White,
				BorderWidth = 1,
				BorderColor = Color.Black,
				CornerRadius = new Thickness (5),
				FontSize = new OnIdiom<double> { Phone = 12, Tablet = 28 }
			};
			// Every cell attaches the same handler, so the handler can tell cells apart only
			// through the sender, not through captured state.
			roadSideButton.Clicked += RoadSideBtn_Clicked;
			Grid.SetColumn (roadSideButton, 1);
			motorGrid.Children.Add (roadSideButton);

			var contentLayout = new StackLayout {
				Padding = new Thickness (0),
				Children = { statusFrame, titleLayout, amountsLayout, datesLayout, policyButtonFrame, motorGrid }
			};
			// The inner layout and the card frame bind the same background, so the frame's 10-unit
			// padding matches the content colour.
			contentLayout.SetBinding (VisualElement.BackgroundColorProperty, "PolicyBackgroundColor");

			var cardFrame = new Frame {
				CornerRadius = 5,
				Padding = new Thickness (10),
				Margin = new Thickness (10),
				Content = contentLayout
			};
			cardFrame.SetBinding (VisualElement.BackgroundColorProperty, "PolicyBackgroundColor");
			cardFrame.SetBinding (Frame.HasShadowProperty, "FrameHasShadow");
			cardFrame.SetBinding (Frame.BorderColorProperty, "BorderColor");

			// The name scope belongs to this cell, so the three names are unique per cell.
			// Repeating them across many cells in one page-wide scope would register duplicates.
			var nameScope = new Xamarin.Forms.Internals.NameScope ();
			Xamarin.Forms.Internals.NameScope.SetNameScope (cell, nameScope);
			((Xamarin.Forms.Internals.INameScope) nameScope).RegisterName ("CardFrame", cardFrame);
			((Xamarin.Forms.Internals.INameScope) nameScope).RegisterName ("policyLabel", policyLabel);
			((Xamarin.Forms.Internals.INameScope) nameScope).RegisterName ("RoadSideBtn", roadSideButton);
			// StyleId repeats the registered names for lookups that go by StyleId rather than by
			// the name scope.
			cardFrame.StyleId = "CardFrame";
			policyLabel.StyleId = "policyLabel";
			roadSideButton.StyleId = "RoadSideBtn";

			cell.View = cardFrame;
			return cell;
		}

		/// <summary>
		/// Two Star columns split the width equally, so each value pair takes half the card.
		/// </summary>
		private static Grid CreateTwoColumnGrid ()
		{
			return new Grid {
				ColumnDefinitions = {
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
		}

		private static BoxView CreateSeparator ()
		{
			// The 1-unit-high grey line sits 2 units up into the content above it and leaves 5
			// units below.
			return new BoxView {
				HeightRequest = 1,
				Margin = new Thickness (0, -2, 0, 5),
				BackgroundColor = Color.LightGray
			};
		}

		/// <summary>
		/// The heading text is a fixed string, and only its colour follows the item through
		/// binding.
		/// </summary>
		private static Label CreateHeadingLabel (string text)
		{
			var label = new Label {
				Text = text,
				FontSize = new OnIdiom<double> { Phone = 10, Tablet = 22 }
			};
			label.SetBinding (Label.TextColorProperty, "PolicySmallHeadingTextColor");
			return label;
		}

		/// <summary>
		/// The path is the bound item property to show, for example PH_PREM or FormattedStartDate.
		/// The margin lets callers pull a value up under its heading with a -5 top offset.
		/// </summary>
		private static Label CreateValueLabel (string path, Thickness margin)
		{
			var label = new Label {
				FontAttributes = FontAttributes.Bold,
				Margin = margin,
				FontSize = new OnIdiom<double> { Phone = 12, Tablet = 28 }
			};
			label.SetBinding (Label.TextProperty, path);
			label.SetBinding (Label.TextColorProperty, "PolicyTextColor");
			return label;
		}

		private StackLayout CreatePolicyButtonContent ()
		{
			var image = new Image {
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness (0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Style = new OnIdiom<Style> { Phone = FindStyle ("ImageStyle"), Tablet = FindStyle ("ImageStyleTablet") }
			};
			image.SetBinding (Image.SourceProperty, "PolicyButtonImage");

			var label = new Label {
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness (0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				FontAttributes = FontAttributes.Bold,
				FontSize = new OnIdiom<double> { Phone = 12, Tablet = 28 }
			};
			label.SetBinding (Label.TextProperty, "PolicyButtonText");
			label.SetBinding (Label.TextColorProperty, "PolicyButtonTextColor");

			// The image and label sit side by side, centred inside the button frame.
			return new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children = { image, label }
			};
		}

		private Style FindStyle (string key)
		{
			// Page resources win when they hold the key. Otherwise the application dictionary is
			// indexed directly, so the key must exist in one of the two dictionaries and hold a
			// Style.
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return (Style) value;
			return (Style) Application.Current.Resources [key];
		}
	}
}
