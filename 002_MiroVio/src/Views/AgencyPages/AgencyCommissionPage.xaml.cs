/*
 * On every appearance, fetches the signed-in user's commission through AgentService. It fills the
 * list from data and the summary from message, or shows the general error text when nothing comes
 * back.
 */
using MiroVio.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.AgencyPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgencyCommissionPage : ContentPage
    {
        public AgencyCommissionPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var commission = await new AgentService().GetAgentCommission(LocalCache.Instance.UserId);
            if (commission == null)
            {
                Summary.Text = SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError);
                return;
            }
            CommissionList.ItemsSource = commission.data;
            Summary.Text = commission.message;
        }
    }
}
