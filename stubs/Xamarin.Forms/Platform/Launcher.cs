// Stand-in for the Android OS launching the app: compiled into the Android head (not into Xamarin.Forms).
// Main finds the activity marked [Activity(MainLauncher = true)] in the head assembly, creates it and calls
// OnCreate(null) on the device's UI loop; the device then reads commands from standard input (see AndroidDevice).
using System;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Platform.Android
{
    internal static class Launcher
    {
        static int Main(string[] args)
        {
            Assembly head = Assembly.GetEntryAssembly() ?? typeof(Launcher).Assembly;
            // Only one launcher activity starts here; Android gives each one its own icon.
            Type activity = head.GetTypes().FirstOrDefault(t =>
                typeof(global::Android.App.Activity).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttribute<global::Android.App.ActivityAttribute>()?.MainLauncher == true);
            if (activity == null)
            {
                Console.Error.WriteLine("No class with [Activity(MainLauncher = true)] in " + head.GetName().Name);
                return 1;
            }
            return AndroidDevice.RunInteractive(activity);
        }
    }
}
