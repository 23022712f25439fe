/*
 * Hosts a side menu whose taps replace the detail page with a new instance of the tapped item's
 * page type. CurrentPage records that type, and the back button uses it to return to a fresh
 * LandingPage before allowing the default exit. The constructor wires the tap handler and can
 * forward a start page name to LandingPage.Navigate.
 */
using System;
using System.Threading.Tasks;
using MiroVio.Views.ToolbarPages;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.Menus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPageMenuMaster : MasterDetailPage
    {
        Type _currentPage;
        /// <summary>
        /// Raises a property change on every set. OnBackButtonPressed compares it with
        /// typeof(LandingPage).
        /// </summary>
        public Type CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
            }
        }

        public LandingPageMenuMaster(string page = null)
        {
            InitializeComponent();

            Menu.ListView.ItemTapped += OnItemSelected;

            if (page != null)
            {
                LandingPage.Navigate(page);
            }

            // On iOS the About, Feedback and Faqs toolbar items are removed, so their click
            // handlers cannot be reached from the toolbar there.
            if (Device.RuntimePlatform == "iOS")
            {
                ToolbarItems.Remove(About); ToolbarItems.Remove(Feedback); ToolbarItems.Remove(Faqs);
            }
        }


        async void OnItemSelected(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var item = e.ItemData as MiroVio.Views.Menus.Menu;
            // Tapped data that is not a Menu is ignored.
            if(item != null)
            {
                // The drawer is closed first, and Detail is replaced half a second later.
                IsPresented = false;
                await Task.Delay(TimeSpan.FromSeconds(0.5));
                // TargetType must be a Page type with a public parameterless constructor.
                // Otherwise Activator or the cast throws inside this async void handler.
                Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));
                CurrentPage = item.TargetType;
            }
         
        }

        void Branches_Clicked(object sender, EventArgs e)
        {
            Utilities.Instance.OpenCustomBrowserTab("http://insurer.example/branches.html");
        }

        void About_Clicked(object sender, EventArgs e)
        {
            Utilities.Instance.OpenCustomBrowserTab($"http://insurer.example/about.html");
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning false hands the press to the platform's default handling. Any other
                // page is swapped for a new LandingPage, "Selector" is sent with 0, and true
                // consumes the press.
                if (CurrentPage == typeof(LandingPage))
                {
                    return false;
                }
                else
                {
                    CurrentPage = typeof(LandingPage);
                    Detail = new NavigationPage(new LandingPage());
                    MessagingCenter.Send<LandingPageMenuMaster, int>(this, "Selector", 0);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Pushes onto Navigation instead of replacing Detail, so CurrentPage is left unchanged.
        /// </summary>
        async void Faqs_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FAQsPage());
        }

        async void Feedback_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FeedbackPage());
        }
    }
}
