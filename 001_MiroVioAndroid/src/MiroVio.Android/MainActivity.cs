/*
 * Android entry activity that initializes the popup plugin, the dialogs library and Xamarin.Forms,
 * then hands control to the shared App, which picks the first page.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace MiroVio.Droid
{
    /// <summary>
    /// ScreenSize and Orientation changes are handled in place instead of recreating the activity.
    /// </summary>
    [Activity(Label = "SOLRALIX", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both plugins get this activity before Forms starts; LoadApplication comes last
            // because App's constructor builds the first page.
            Rg.Plugins.Popup.Popup.Init(this);
            UserDialogs.Init(this);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
