// Stand-in for the Android device's framework types an Android head uses (Android.App, Android.OS,
// Android.Content, Android.Content.PM, Android.Runtime) and for Xamarin.Forms.Platform.Android
// (FormsAppCompatActivity, Forms.Init). The activity lives on the text-screen device (AndroidDevice).
using System;
using System.ComponentModel;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // The designer files call this from their static constructors; the ids keep their compiled values.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }

        public string Label { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        // What the system's back press does when the app does not handle it: the activity finishes.
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            Xamarin.Forms.Internals.DeviceHost.AddNotice("[device] back: the activity finished (the app would close)");
        }

        // The device (the launcher, or a test) starts the activity through this, as the OS calls onCreate.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }
    }
}

namespace Xamarin.Forms
{
    // The device needs no set-up: the app starts in LoadApplication.
    public static class Forms
    {
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using global::Android.OS;

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        // Starts the app on the device: Application.Current, then (on the UI loop) OnStart and the main page's
        // Appearing; launched from the console, it also starts the command loop (see AndroidDevice).
        protected void LoadApplication(Application application)
        {
            AndroidDevice.LoadApplication(this, application);
        }

        // Hardware back: the top popup first, then the pages (modal page or MainPage, down the page chain);
        // unhandled, the activity finishes.
        public override void OnBackPressed()
        {
            if (!AndroidDevice.SendBackToApplication())
            {
                base.OnBackPressed();
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
