/*
 * Hosts the quote request form, giving its view model this page's navigation and sending the
 * hardware back button to it.
 */
using MiroVio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.QuotePages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestQuotePage : ContentPage
	{
        QuoteRequestViewModel ViewModel => BindingContext as QuoteRequestViewModel;

        public RequestQuotePage ()
		{
			InitializeComponent ();
			BindingContext = new QuoteRequestViewModel(Navigation);
		}

        protected override bool OnBackButtonPressed()
        {
            ViewModel.GoBack();
            // Returning true marks the back press as handled, so Xamarin.Forms skips its own pop
            // and leaves navigation to GoBack.
            return true;
        }
    }
}
