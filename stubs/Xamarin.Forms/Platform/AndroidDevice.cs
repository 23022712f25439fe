// Stand-in for the Android device: runs the head's activity on a UI loop and shows the app as a text screen.
//
// From the console (Launcher.Main, linked into the head): AndroidDevice.RunInteractive(activityType) makes the
// main thread the UI loop; FormsAppCompatActivity.LoadApplication prints the screen and starts the command loop
// on standard input (tap N, type N text, pick N item, date N yyyy-MM-dd, back, up, menu, answer BUTTON,
// push Title|Message|key=value;key2=value2, quit; end of input = quit; also: refresh [N] pulls a list down,
// type N url follows a link in a web view, screen reprints). After each command the device waits until the app
// is idle, then prints the screen again.
// Screen lines: "N. text" labels, "[entry] Placeholder: text", "[editor]", "[button]", "[picker] Title: selection
// {items}", "[date] yyyy-MM-dd", "[x]"/"[ ]" check boxes, "[row] texts" list rows, "[tap] texts" anything with a
// TapGestureRecognizer, "[web] url", "[toolbar] text"; above: notices, "[loading] text", "[alert] title -- message"
// with its buttons, and the top popup ("--- popup (Type) ---").
//
// For tests (one app at a time; each Start replaces the previous app):
//   string AndroidDevice.Start(Type activityType)      start the head in-process (UI loop on its own thread,
//                                                       no stdin), wait until idle, return the first screen
//   string AndroidDevice.Run(string command)            run one command, wait until idle, return the screen;
//                                                       throws InvalidOperationException when the device
//                                                       refuses the command (bad number, no alert open...)
//   T      AndroidDevice.Invoke<T>(Func<T>)             run code on the UI loop
//   void   AndroidDevice.Stop()                         stop the app's UI loop
// Idle: UI queue empty, no HTTP request in flight, no async-void work outstanding except work waiting on an
// open alert. Notices (toasts, "[browser] url", "[error] ...") are printed once, on the next screen.
using System;
using System.IO;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class AndroidDevice
    {
        static readonly object s_gate = new object();
        static bool s_interactive;
        static bool s_loaded;
        static TextReader s_input;
        static TextWriter s_output;
        static int s_exitCode;

        static readonly TimeSpan IdleTimeout = TimeSpan.FromSeconds(30);

        // The running activity (null before a start).
        public static global::Android.App.Activity Activity { get; private set; }

        // The console device: the calling thread becomes the UI loop until `quit` or the end of the input.
        public static int RunInteractive(Type activityType)
        {
            UiLoop loop;
            lock (s_gate)
            {
                StopCore();
                ResetDevice();
                s_interactive = true;
                s_input = Console.In;
                s_output = Console.Out;
                s_exitCode = 0;
                loop = UiLoop.ForCurrentThread();
                UiLoop.Current = loop;
            }
            loop.Post(() =>
            {
                try
                {
                    CreateActivity(activityType);
                }
                catch (Exception e)
                {
                    s_output.WriteLine("[device] the app failed to start: " + e);
                    s_exitCode = 1;
                    loop.Stop();
                    return;
                }
                if (!s_loaded)
                {
                    s_output.WriteLine("[device] OnCreate did not call LoadApplication");
                    s_exitCode = 1;
                    loop.Stop();
                }
            });
            loop.Run();
            s_output.Flush();
            return s_exitCode;
        }

        public static string Start(Type activityType)
        {
            if (activityType == null)
            {
                throw new ArgumentNullException(nameof(activityType));
            }
            UiLoop loop;
            lock (s_gate)
            {
                StopCore();
                ResetDevice();
                s_interactive = false;
                loop = UiLoop.StartThread();
                UiLoop.Current = loop;
            }
            loop.Invoke(() => CreateActivity(activityType));
            if (!s_loaded)
            {
                throw new InvalidOperationException("OnCreate did not call LoadApplication.");
            }
            return WaitAndRender(loop);
        }

        public static string Run(string command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            UiLoop loop = RequireLoop();
            if (command.Trim() == "quit")
            {
                Stop();
                return "";
            }
            string error = loop.Invoke(() => Platform.Android.Screen.Execute(command));
            if (error != null)
            {
                throw new InvalidOperationException(error);
            }
            return WaitAndRender(loop);
        }

        public static T Invoke<T>(Func<T> function)
        {
            return RequireLoop().Invoke(function);
        }

        public static void Stop()
        {
            lock (s_gate)
            {
                StopCore();
            }
        }

        // FormsAppCompatActivity.LoadApplication: the app becomes current; OnStart and the first Appearing run
        // on the UI loop after OnCreate returns; from the console the command loop starts.
        internal static void LoadApplication(global::Android.App.Activity activity, Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            Application.Current = application;
            Activity = activity;
            s_loaded = true;
            DeviceHost.BeginInvoke(() =>
            {
                application.IsRunning = true;
                application.SendStart();
                application.TopPage?.SendAppearing();
            });
            if (s_interactive)
            {
                UiLoop loop = UiLoop.Current;
                var console = new Thread(() => ConsoleLoop(loop, application))
                {
                    IsBackground = true,
                    Name = "device console"
                };
                console.Start();
            }
        }

        // The hardware back press inside the app: the top popup, then the modal page or MainPage chain.
        // False when nothing handled it (the activity then finishes).
        internal static bool SendBackToApplication()
        {
            if (DeviceHost.Popups.Count > 0)
            {
                Func<bool> handler = DeviceHost.PopupBackHandler;
                if (handler != null && handler())
                {
                    return true;
                }
            }
            Page top = Application.Current?.TopPage;
            return top != null && top.SendBackButtonPressed();
        }

        static void ConsoleLoop(UiLoop loop, Application application)
        {
            TextReader input = s_input;
            TextWriter output = s_output;
            bool echo = Console.IsInputRedirected;
            try
            {
                output.Write(WaitAndRender(loop));
                output.Flush();
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    if (echo)
                    {
                        output.WriteLine("> " + line);
                    }
                    if (line == "quit")
                    {
                        break;
                    }
                    string error = loop.Invoke(() => Platform.Android.Screen.Execute(line));
                    if (error != null)
                    {
                        DeviceHost.AddNotice("[device] " + error);
                    }
                    output.Write(WaitAndRender(loop));
                    output.Flush();
                }
            }
            catch (Exception e)
            {
                output.WriteLine("[device] " + e.Message);
            }
            finally
            {
                output.Flush();
                loop.Stop();
            }
        }

        static string WaitAndRender(UiLoop loop)
        {
            bool idle = loop.WaitForIdle(IdleTimeout);
            string screen = loop.Invoke(() => Platform.Android.Screen.Render());
            return idle ? screen : $"[device] still busy after {IdleTimeout.TotalSeconds:0} s{Environment.NewLine}{screen}";
        }

        static void CreateActivity(Type activityType)
        {
            var activity = (global::Android.App.Activity)Activator.CreateInstance(activityType, true);
            Activity = activity;
            // OnCreate always gets a null bundle; the activity is never recreated with saved
            // state, as Android does after a rotation or after the process is killed.
            activity.PerformCreate(null);
        }

        static UiLoop RequireLoop()
        {
            UiLoop loop = UiLoop.Current;
            if (loop == null || loop.IsStopped)
            {
                throw new InvalidOperationException("The device is not running: call AndroidDevice.Start first.");
            }
            return loop;
        }

        /// <summary>
        /// Stopping sends no OnSleep and runs no OnPause, OnStop or OnDestroy, which Android runs
        /// when the app goes away.
        /// </summary>
        static void StopCore()
        {
            UiLoop loop = UiLoop.Current;
            loop?.Stop();
            UiLoop.Current = null;
            s_loaded = false;
            Activity = null;
            if (Application.Current != null)
            {
                Application.Current.IsRunning = false;
            }
            Application.Current = null;
        }

        static void ResetDevice()
        {
            HttpMonitor.Start();
            DeviceHost.Reset();
            MessagingCenter.ClearSubscribers();
            FocusTracker.Focused = null;
        }
    }
}
