// Stand-in for Xamarin.Essentials: AppInfo, the installed app's build number (Android's version code: the major
// version of the head's assembly, 1 unless the head sets another).
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string BuildString =>
            (Xamarin.Forms.Platform.Android.AndroidDevice.Activity?.GetType().Assembly.GetName().Version?.Major ?? 1).ToString();
    }
}
