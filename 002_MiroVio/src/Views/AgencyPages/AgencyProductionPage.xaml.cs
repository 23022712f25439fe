/*
 * On every appearance, loads the signed-in user's policy production. It lists the policies with a
 * count-and-premium summary, or shows the general error text when no list comes back.
 */
using System.Collections.Generic;
using System.Linq;
using MiroVio.Models.AgentModels;
using MiroVio.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.AgencyPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgencyProductionPage : ContentPage
    {
        public AgencyProductionPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The as-cast makes a result that is not a List<AgentProduction> null, so that case
            // also shows the general error.
            var production = await new AgentService().GetAgentProduction(LocalCache.Instance.UserId) as List<AgentProduction>;
            if (production == null)
            {
                Summary.Text = SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError);
                return;
            }
            ProductionList.ItemsSource = production;
            // A missing premium counts as zero. For example, premiums of 1500 and null give "2
            // policies, premium GHS 1,500.00" (N2 uses the current culture).
            Summary.Text = production.Any()
                ? $"{production.Count} policies, premium GHS {production.Sum(p => p.BR_PREM ?? 0):N2}"
                : "You have not sold any policy yet.";
        }
    }
}
