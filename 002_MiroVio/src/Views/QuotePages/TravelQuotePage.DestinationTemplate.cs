/*
 * Builds a list cell that shows a destination's category and country name in a two-by-two grid,
 * with captions on the left and bound values on the right. Every label gets its style from a key
 * lookup that checks the page's resources first, then the application's, and yields null when
 * neither has the key. The value labels bind to DEST_CATEGORY and DEST_NAME on whatever binding
 * context the cell receives.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.QuotePages
{
	public partial class TravelQuotePage : ContentPage
	{

		private object LoadDestinationTemplate()
		{
			// Two star rows and two star columns split the cell into equal halves each way.
			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var destinationTypeCaption = new Label
			{
				Text = "Destination Type:",
				TextColor = Color.Black,
				Style = IdiomLabelStyle()
			};
			Grid.SetRow(destinationTypeCaption, 0);
			Grid.SetColumn(destinationTypeCaption, 0);
			grid.Children.Add(destinationTypeCaption);

			var destinationTypeValue = new Label { Style = IdiomLabelStyle() };
			destinationTypeValue.SetBinding(Label.TextProperty, "DEST_CATEGORY", BindingMode.OneWay);
			Grid.SetRow(destinationTypeValue, 0);
			Grid.SetColumn(destinationTypeValue, 1);
			grid.Children.Add(destinationTypeValue);

			var countryCaption = new Label
			{
				Text = "Country:",
				Style = IdiomLabelStyle()
			};
			Grid.SetRow(countryCaption, 1);
			Grid.SetColumn(countryCaption, 0);
			grid.Children.Add(countryCaption);

			var countryValue = new Label { Style = IdiomLabelStyle() };
			countryValue.SetBinding(Label.TextProperty, "DEST_NAME", BindingMode.OneWay);
			Grid.SetRow(countryValue, 1);
			Grid.SetColumn(countryValue, 1);
			grid.Children.Add(countryValue);

			return new ViewCell { View = grid };
		}

		private Style IdiomLabelStyle()
		{
			// Converting to Style picks the Phone or Tablet entry for the running device; any
			// other idiom gets null, so the label keeps its default look.
			return new OnIdiom<Style>
			{
				Phone = FindStyle("LabelStyle"),
				Tablet = FindStyle("LabelStyleTablet")
			};
		}

		private Style FindStyle(string key)
		{
			object value;
			// Page resources win over application resources; a non-Style value under the key
			// returns null instead of falling through to the application.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value as Style;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as Style;
			return null;
		}
	}
}
