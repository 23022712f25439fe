// Stand-in for Xamarin.Essentials: Connectivity reports the device's network (MIROVIO_OFFLINE=1: none;
// otherwise the machine's state), AppInfo the installed app's build number (Android's version code: the major
// version of the head's assembly, 1 unless the head sets another), and the Android Platform hooks a head calls.
using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        // Read at each use, so a test can flip MIROVIO_OFFLINE.
        public static NetworkAccess NetworkAccess => DeviceHost.IsOnline ? NetworkAccess.Internet : NetworkAccess.None;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            DeviceHost.IsOnline ? new[] { ConnectionProfile.Ethernet } : new ConnectionProfile[0];

        // Never raised: the device's network does not change while the app runs.
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
            }
            remove
            {
            }
        }
    }

    public static class AppInfo
    {
        public static string BuildString =>
            (Xamarin.Forms.Platform.Android.AndroidDevice.Activity?.GetType().Assembly.GetName().Version?.Major ?? 1).ToString();
    }

    public static class Platform
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
