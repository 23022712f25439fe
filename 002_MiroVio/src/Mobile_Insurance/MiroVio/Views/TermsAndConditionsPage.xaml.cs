using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPage : Rg.Plugins.Popup.Pages.PopupPage
    {
    }
}
