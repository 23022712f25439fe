/*
 * Builds the dashboard's side menu as a list of Menu entries, each pairing a title and icon with
 * the page type to open, and binds it to an SfListView that is exposed to other code. Users whose
 * channel is "AGT" or "BRKR" get two extra agency entries. The highlighted entry moves on a
 * "Selector2" message from DashboardPageMenuMaster or on a call to ChangeSelector, both by index
 * into the bound list.
 */
using System;
using System.Collections.Generic;
using MiroVio.Views.AgencyPages;
using MiroVio.Views.ProductPages;
using MiroVio.Views.ToolbarPages;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.Menus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPageMenu : ContentPage
    {
        /// <summary>
        /// Lets a host page reach the XAML list, for example to handle selections.
        /// </summary>
        public SfListView ListView => MenuList;
        public DashboardPageMenu()
        {
            InitializeComponent();
            var menus = new List<Menu>();
            menus.Add(new Menu(){Title = "Dashboard", IconSource = "docs.png", TargetType = typeof(DashboardPage)});
            menus.Add(new Menu(){Title = "Other Products", IconSource = "cart_blue.png", TargetType = typeof(OtherProductsPage)});
            menus.Add(new Menu(){Title = "Claims", IconSource = "claims_blue.png", TargetType = typeof(ClaimsPage)});
            menus.Add(new Menu(){Title = "Renewals", IconSource = "renewal.png", TargetType = typeof(RenewPage)});
            menus.Add(new Menu(){Title = "Payment History", IconSource = "trans.png", TargetType = typeof(TransactionHistoryPage)});
            menus.Add(new Menu(){Title = "Customer Profile", IconSource = "avatar.png", TargetType = typeof(UserProfilePage)});
            menus.Add(new Menu(){Title = "Feedback", IconSource = "feedback.png", TargetType = typeof(FeedbackPage)});
            menus.Add(new Menu(){Title = "FAQs", IconSource = "faqs.png", TargetType = typeof(FAQsPage)});

            if (LocalCache.Instance.UserChannel == "AGT" || LocalCache.Instance.UserChannel == "BRKR")
            {
                // Inserting at 5 and 6 places the agency entries after "Payment History" and
                // before "Customer Profile", shifting later entries by two, so the same index
                // selects different entries per channel.
                menus.Insert(5, new Menu() {Title = "Agency Production", IconSource = "bars.png", TargetType = typeof(AgencyProductionPage)});
                menus.Insert(6, new Menu() {Title = "Agency Commission", IconSource = "money_bag.png", TargetType = typeof(AgencyCommissionPage)});
            }
           MenuList.ItemsSource = menus;
           MenuList.SelectedItem = menus[0];
           // The handler indexes the list built here, so i must be below its count, 8 or 10.
           MessagingCenter.Subscribe<DashboardPageMenuMaster, int>(this, "Selector2", (p, i) =>
           {
               MenuList.SelectedItem = menus[i];
             
           });
        }

        public void ChangeSelector(int i)
        {
            // The cast gives null if ItemsSource is no longer a List<Menu>, and then the call does
            // nothing.
            var menus = MenuList.ItemsSource as List<Menu>;
            if (menus != null)
            {
                MenuList.SelectedItem = menus[i];
            }
        }
    }
}
