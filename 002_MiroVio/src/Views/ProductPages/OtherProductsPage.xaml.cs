/*
 * Lists other products; tapping one opens RequestQuotePage with that product preset in its view
 * model.
 */
using System;
using MiroVio.ViewModels;
using MiroVio.Views.QuotePages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.ProductPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherProductsPage : ContentPage
    {
        public OtherProductsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender must be a Label and the page's BindingContext a QuoteRequestViewModel,
        /// otherwise the casts throw; Product is set before the push, so the page already has it
        /// when it appears.
        /// </summary>
        async void Product_Tapped(object sender, EventArgs e)
        {
            var page = new RequestQuotePage();
            ((QuoteRequestViewModel)page.BindingContext).Product = ((Label)sender).Text;
            await Navigation.PushAsync(page);
        }
    }
}
