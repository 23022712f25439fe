using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MiroVio.Views.BuyPages {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\BuyPages\\BuyTravelPage.xaml")]
    public partial class BuyTravelPage : global::Xamarin.Forms.ContentPage {

        private sealed partial class gb {

            internal object[] parentValues;

            internal object LoadDataTemplate() {
                Grid DataTemplateRoot = new Grid();
                ViewCell DataTemplateRoot1 = new ViewCell();
                NameScope.SetNameScope(DataTemplateRoot1, new NameScope());

                DataTemplateRoot.Margin = new Thickness(10, 10, 10, 10);
                DataTemplateRoot.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                DataTemplateRoot.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                DataTemplateRoot.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                DataTemplateRoot.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                DataTemplateRoot.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                Label nameCaption = CreateLabel(0, 0);
                nameCaption.Text = "Name:";
                DataTemplateRoot.Children.Add(nameCaption);

                Label DEP_NAME = CreateLabel(0, 1);
                DEP_NAME.SetBinding(Label.TextProperty, new Binding("DEP_NAME"));
                DataTemplateRoot.Children.Add(DEP_NAME);

                Label passportCaption = CreateLabel(1, 0);
                passportCaption.Text = "Passport no:";
                DataTemplateRoot.Children.Add(passportCaption);

                Label DEP_PASSPORTLabel = CreateLabel(1, 1);
                DEP_PASSPORTLabel.SetBinding(Label.TextProperty, new Binding("DEP_PASSPORT"));
                DataTemplateRoot.Children.Add(DEP_PASSPORTLabel);

                Label birthCaption = CreateLabel(2, 0);
                birthCaption.Text = "Date of birth:";
                DataTemplateRoot.Children.Add(birthCaption);

                Label DEP_DOB = CreateLabel(2, 1);
                DEP_DOB.SetBinding(Label.TextProperty, new Binding("DEP_DOB"));
                DataTemplateRoot.Children.Add(DEP_DOB);

                DataTemplateRoot1.View = DataTemplateRoot;
                return DataTemplateRoot1;
            }

            private Label CreateLabel(int row, int column) {
                Label label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                label.Style = new OnIdiom<Style> {
                    Phone = FindStyle("LabelStyle"),
                    Tablet = FindStyle("LabelStyleTablet")
                };
                return label;
            }

            private Style FindStyle(string key) {
                foreach (object parent in parentValues) {
                    IResourcesProvider provider = parent as IResourcesProvider;
                    if (provider != null && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out object value)) {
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
