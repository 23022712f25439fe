/*
 * Shows the products tab and, for each of its four tap handlers, opens a matching product page as
 * a popup through the Rg.Plugins.Popup navigation extension, building a new page on every tap.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.TabPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsPage : ContentView
    {
        public ProductsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is async void to fit the event signature; awaiting the push keeps the UI
        /// thread free while the popup opens.
        /// </summary>
        private async void Motor_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushPopupAsync(new ProductPages.MotorPage());
        }

        private async void Travel_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushPopupAsync(new ProductPages.TravelPage());
        }

        private async void Personal_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushPopupAsync(new ProductPages.PersonalAccidentPage());
        }

        private async void Home_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushPopupAsync(new ProductPages.HomeOwnersPage());
        }
    }
}
