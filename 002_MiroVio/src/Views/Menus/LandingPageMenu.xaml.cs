/*
 * Builds the side menu for the landing screen as five entries, each pairing a title and icon with
 * the page type it stands for, and binds them to the XAML list. The first entry starts selected.
 * Afterwards the highlighted entry follows integer indexes sent by LandingPageMenuMaster under the
 * "Selector" message.
 */
using MiroVio.Views.ProductPages;
using MiroVio.Views.ToolbarPages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;

namespace MiroVio.Views.Menus
{
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LandingPageMenu : ContentPage
	{
		/// <summary>
		/// Gives code outside this page access to the list declared in XAML.
		/// </summary>
		public SfListView ListView { get { return MenuList; } }

        public LandingPageMenu()
		{
			InitializeComponent();

            // The order of the entries matters, because the "Selector" message picks entries by
            // their position.
            List<Menu> Menus = new List<Menu>();
            
            Menus.Add(new Menu
            {
                Title = "Our Products",
                IconSource = "home.png",
                TargetType = typeof(LandingPage)
            });

            Menus.Add(new Menu
            {
                Title = "Other Products",
                TargetType = typeof(OtherProductsPage),
                IconSource = "cart_blue.png"
            });

            Menus.Add(new Menu
            {
                Title = "Claims",
                IconSource = "claims_blue.png",
                TargetType = typeof(ClaimsPage)
            });

            Menus.Add(new Menu
            {
                Title = "Feedback",
                IconSource = "feedback.png",
                TargetType = typeof(FeedbackPage)
            });

            Menus.Add(new Menu
            {
                Title = "FAQs",
                IconSource = "faqs.png",
                TargetType = typeof(FAQsPage)
            });

            MenuList.ItemsSource = Menus;
            MenuList.SelectedItem = Menus[0];

            MessagingCenter.Unsubscribe<LandingPageMenuMaster, int>(this, "Selector");
            MessagingCenter.Subscribe<LandingPageMenuMaster, int>(this, "Selector", (p, i) =>
            {
                // The index points into Menus, so 2 selects Claims. An index outside 0 to 4 throws
                // ArgumentOutOfRangeException.
                MenuList.SelectedItem = Menus[i];
            });
        }
	}

    public class Menu
    {
        public string IconSource { get; set; }
        /// <summary>
        /// Only stored here; no page of this type is created in this file.
        /// </summary>
        public Type TargetType { get; set; }
        public string Title { get; set; }
    }
}
