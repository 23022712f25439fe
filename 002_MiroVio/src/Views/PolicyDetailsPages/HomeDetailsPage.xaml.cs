/*
 * Fills a details popup's labels with the customer, policy and home-risk fields of the policy
 * passed to the constructor. Only the first home-risk record is shown, and its labels stay empty
 * when there is none. Tapping close removes the top popup.
 */
using System;
using System.Linq;
using MiroVio.Models.Entities;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.PolicyDetailsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeDetailsPage
    {
        private Frame MainFrame;
        private Frame PersonalFrame;
        private Label Name;
        private Label Mobile;
        private Label Email;
        private Label Occupation;
        private Frame PolicyFrame;
        private Label PolicyNo;
        private Label Cover;
        private Label Currency;
        private Label StartDate;
        private Label EndDate;
        private Label Building;
        private Label Content;
        private Label BuildingLocation;

        public HomeDetailsPage(INS_POLICY_HEAD policy)
        {
            InitializeComponent();
            // Null when the risk collection is null or empty; the null-conditional reads below
            // then set null text instead of throwing.
            var risk = policy.INS_HOME_RISK?.FirstOrDefault();
            Name.Text = policy.PH_CUST_NAME;
            Mobile.Text = policy.PH_CUST_PHONE;
            Email.Text = policy.PH_CUST_EMAIL;
            Occupation.Text = policy.PH_OCCUPATION;
            PolicyNo.Text = policy.PH_POL_NO;
            Cover.Text = policy.PH_RSK_NAME;
            Currency.Text = policy.PH_CUR_CODE;
            StartDate.Text = policy.FormattedStartDate;
            EndDate.Text = policy.FormattedEndDate;
            // "N2" gives group separators and two decimals in the current culture, e.g. 1234.5
            // becomes "1,234.50" under en-US.
            Building.Text = risk?.HR_BUILD_VAL?.ToString("N2");
            Content.Text = risk?.HR_CONTENT_VAL?.ToString("N2");
            BuildingLocation.Text = risk?.HR_BUILDING_LOCATION;
        }

        private async void Close_OnTapped(object sender, EventArgs e)
        {
            // Pops whichever popup is topmost on the shared popup stack.
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
