/*
 * Builds the shared application. When a saved access token exists, it copies the persisted user
 * profile from Settings into LocalCache and marks the session logged in. It then picks the first
 * page: iOS always starts at a splash page inside a navigation page, while other platforms open
 * the dashboard menu if logged in or the landing menu otherwise. OnStart forwards push
 * notifications through MessagingCenter before starting App Center with Push, and Reset discards
 * the whole session.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Push;
using MiroVio.Views.iOSPages;
using MiroVio.Views.Menus;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Only the access token decides whether the saved profile is restored; a null or empty
            // token leaves LocalCache at its defaults, so LoginStatus stays false.
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                LocalCache.Instance.UserId = Settings.UserId;
                LocalCache.Instance.Id = Settings.Id;
                LocalCache.Instance.UserEmail = Settings.Email;
                LocalCache.Instance.UserName = Settings.UserName;
                LocalCache.Instance.FullName = Settings.FullName;
                LocalCache.Instance.UserTel = Settings.CNumber;
                LocalCache.Instance.DOB = Settings.DOB;
                LocalCache.Instance.FName = Settings.FirstName;
                LocalCache.Instance.LName = Settings.LastName;
                LocalCache.Instance.AccessToken = Settings.AccessToken;
                LocalCache.Instance.SessionId = Settings.SessionId;
                LocalCache.Instance.Occupation = Settings.Occupation;
                LocalCache.Instance.PAddress = Settings.PAddress;
                LocalCache.Instance.Gender = Settings.Gender;
                LocalCache.Instance.UserBranch = Settings.UserBranch;
                LocalCache.Instance.Password = Settings.Password;
                LocalCache.Instance.AgencyCode = Settings.AgencyCode;
                LocalCache.Instance.UserChannel = Settings.UserChannel;
                LocalCache.Instance.UserImgUrl = Settings.ProfileImage;
                LocalCache.Instance.LoginStatus = true;
            }

            // The iOS check comes before LoginStatus, so on iOS the login state does not choose
            // the page here.
            if (Device.RuntimePlatform == Device.iOS)
            {
                MainPage = new NavigationPage(new iOSSplashPage());
            }
            else if (LocalCache.Instance.LoginStatus)
            {
                MainPage = new DashboardPageMenuMaster();
            }
            else
            {
                MainPage = new LandingPageMenuMaster();
            }
        }

        protected override void OnStart()
        {
            // Subscribers listen on Constants.Notification and receive this App as sender together
            // with the Push event args.
            Push.PushNotificationReceived += (sender, e) =>
                MessagingCenter.Send<object, PushNotificationReceivedEventArgs>(this, Constants.Notification, e);
            AppCenter.Start(typeof(Push));
        }

        /// <summary>
        /// Replaces the instance instead of clearing fields, so every user, quote and payment value
        /// returns to its default; Settings is not touched.
        /// </summary>
        public static void Reset()
        {
            LocalCache.Instance = new LocalCache();
        }
    }
}
