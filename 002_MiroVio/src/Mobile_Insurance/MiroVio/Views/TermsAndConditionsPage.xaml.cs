using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MiroVio.Common.GlobalSetting;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPage : Rg.Plugins.Popup.Pages.PopupPage
    {
    }
}
