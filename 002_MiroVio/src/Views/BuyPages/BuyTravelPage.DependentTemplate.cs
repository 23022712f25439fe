/*
 * Builds the list cell that shows one dependent on the travel purchase page. The cell is a
 * ViewCell holding a three-row, two-column grid, with captions in the left column and labels bound
 * to DEP_NAME, DEP_PASSPORT and DEP_DOB in the right column. Each label's style is chosen by
 * device idiom and looked up by key, first in the resources of parentValues and then in the
 * application's resources. parentValues must be set before LoadDataTemplate is called.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MiroVio.Views.BuyPages {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\BuyPages\\BuyTravelPage.xaml")]
    public partial class BuyTravelPage : global::Xamarin.Forms.ContentPage {

        private sealed partial class DependentTemplate {

            /// <summary>
            /// Objects searched for styles, in order; elements that are not IResourcesProvider are
            /// skipped, and the array must be non-null or FindStyle's loop throws.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate() {
                Grid grid = new Grid();
                ViewCell cell = new ViewCell();
                NameScope.SetNameScope(cell, new NameScope());

                grid.Margin = new Thickness(10, 10, 10, 10);
                // Star-sized rows and columns split the space evenly: each row gets a third of the
                // height, each column half the width.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                Label nameCaption = CreateLabel(0, 0);
                nameCaption.Text = "Name:";
                grid.Children.Add(nameCaption);

                Label nameLabel = CreateLabel(0, 1);
                // No Source is given, so the binding resolves against the binding context the
                // label inherits from the cell, which is the list item.
                nameLabel.SetBinding(Label.TextProperty, new Binding("DEP_NAME"));
                grid.Children.Add(nameLabel);

                Label passportCaption = CreateLabel(1, 0);
                passportCaption.Text = "Passport no:";
                grid.Children.Add(passportCaption);

                Label passportLabel = CreateLabel(1, 1);
                passportLabel.SetBinding(Label.TextProperty, new Binding("DEP_PASSPORT"));
                grid.Children.Add(passportLabel);

                Label birthCaption = CreateLabel(2, 0);
                birthCaption.Text = "Date of birth:";
                grid.Children.Add(birthCaption);

                Label birthLabel = CreateLabel(2, 1);
                birthLabel.SetBinding(Label.TextProperty, new Binding("DEP_DOB"));
                grid.Children.Add(birthLabel);

                cell.View = grid;
                return cell;
            }

            private Label CreateLabel(int row, int column) {
                Label label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                // Both keys are resolved right away, so both styles must exist even though each
                // device uses only one; a missing key throws here.
                label.Style = new OnIdiom<Style> {
                    Phone = FindStyle("LabelStyle"),
                    Tablet = FindStyle("LabelStyleTablet")
                };
                return label;
            }

            private Style FindStyle(string key) {
                foreach (object parent in parentValues) {
                    IResourcesProvider provider = parent as IResourcesProvider;
                    // The first provider holding the key wins, so earlier parentValues override
                    // later ones and the application.
                    if (provider != null && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out object value)) {
                        // Throws InvalidCastException if the resource under the key is not a
                        // Style.
                        return (Style)value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue)) {
                    return (Style)appValue;
                }
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
