/*
 * Builds the renew page from XAML, binds a view model given this page's navigation, then adjusts
 * MainFrame.
 */
using MiroVio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RenewPage : ContentPage
	{ 
        public RenewPage()
        {
            // Runs first so MainFrame is assigned before the utility call below uses it.
            InitializeComponent();

            BindingContext = new RenewViewModel(Navigation);
            Utilities.Instance.iOSUIChange(true, null, MainFrame);
        }
        
    }
}
