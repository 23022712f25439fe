using MiroVio.ViewModels.QuoteViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.QuotePages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestQuotePage : ContentPage
	{
        RequestQuoteViewModel ViewModel => BindingContext as RequestQuoteViewModel;

        public RequestQuotePage ()
		{
			InitializeComponent ();
			BindingContext = new RequestQuoteViewModel(Navigation);
		}

        protected override bool OnBackButtonPressed()
        {
            ViewModel.GoBack();
            return true;
        }
    }
}
