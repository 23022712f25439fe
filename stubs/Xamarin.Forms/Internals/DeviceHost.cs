// Stand-in for the Android device: what sits above the app's pages (popups, alerts, toasts, the loading
// indicator, the browser) and the UI loop they run on. Plug-ins (Rg popups, Acr dialogs, Share, AppCenter
// Push) talk to the device through this class; the screen (Xamarin.Forms.Platform.Android) draws it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    public static class DeviceHost
    {
        static readonly List<Page> s_popups = new List<Page>();
        static readonly List<DevicePrompt> s_prompts = new List<DevicePrompt>();
        static readonly List<string> s_browserHistory = new List<string>();
        static readonly List<string> s_notices = new List<string>();
        static readonly List<object> s_loading = new List<object>();

        // Rg popups push/pop here (last = top). The screen shows the top popup above the page.
        public static IList<Page> Popups => s_popups;

        // Open alerts and confirms (last = top).
        public static IList<DevicePrompt> Prompts => s_prompts;

        // Open loading indicators (last = shown); each one's text is its ToString().
        public static IList<object> LoadingIndicators => s_loading;

        // null: hidden; else the shown loading indicator's text.
        public static string Loading => s_loading.LastOrDefault()?.ToString();

        // Every address the app asked the browser (or another app) to open, in order.
        public static IList<string> BrowserHistory => s_browserHistory;

        // Set by the popup plug-in: called by the hardware back button while Popups is not empty; returns true
        // when it handled the press (Rg: the top popup's OnBackButtonPressed, else pop it).
        public static Func<bool> PopupBackHandler { get; set; }

        // Raised on the UI loop by the device command `push Title|Message|key=value;key2=value2`
        // (the AppCenter Push stand-in subscribes and forwards it as a PushNotificationReceived).
        public static event Action<string, string, IDictionary<string, string>> PushReceived;

        // True when called off the UI loop's thread while the loop runs.
        public static bool IsInvokeRequired
        {
            get
            {
                UiLoop loop = UiLoop.Current;
                return loop != null && !loop.IsStopped && !loop.IsLoopThread;
            }
        }

        // MIROVIO_OFFLINE=1 makes the device report no network; otherwise the machine's network state.
        public static bool IsOnline
        {
            get
            {
                string offline = Environment.GetEnvironmentVariable("MIROVIO_OFFLINE");
                if (offline == "1" || offline == "0")
                {
                    return offline == "0";
                }
                try
                {
                    return NetworkInterface.GetIsNetworkAvailable();
                }
                catch (NetworkInformationException)
                {
                    return true;
                }
            }
        }

        // Posts to the UI loop (Device.BeginInvokeOnMainThread uses it). Without a running device it runs at once.
        public static void BeginInvoke(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            UiLoop loop = UiLoop.Current;
            if (loop == null || loop.IsStopped)
            {
                action();
                return;
            }
            loop.Post(action);
        }

        // Opens a prompt; the task completes with the chosen button's text when it is answered on the device.
        // Put the cancelling button last: the back button answers a prompt with its last button.
        public static Task<string> Prompt(string title, string message, params string[] buttons)
        {
            var prompt = new DevicePrompt(title, message, buttons ?? new string[0]);
            lock (s_prompts)
            {
                s_prompts.Add(prompt);
            }
            return prompt.Task;
        }

        // Shown on the next screen print, then cleared.
        public static void Toast(string text)
        {
            AddNotice("[toast] " + text);
        }

        // "The browser": records the address and prints "[browser] url" on the next screen print.
        public static void OpenBrowser(string url)
        {
            lock (s_browserHistory)
            {
                s_browserHistory.Add(url);
            }
            AddNotice("[browser] " + url);
        }

        // Raises PushReceived on the UI loop (what the `push` command does).
        public static void RaisePush(string title, string message, IDictionary<string, string> data)
        {
            BeginInvoke(() =>
            {
                Action<string, string, IDictionary<string, string>> handler = PushReceived;
                if (handler == null)
                {
                    AddNotice("[device] push received but nothing listens for it");
                    return;
                }
                handler(title, message, data ?? new Dictionary<string, string>());
            });
        }

        public static void ReportError(Exception exception)
        {
            Exception inner = exception is AggregateException aggregate && aggregate.InnerExceptions.Count == 1 ? aggregate.InnerException : exception;
            string text = inner.GetType().FullName + ": " + inner.Message;
            AddNotice("[error] " + text);
            System.Diagnostics.Debug.WriteLine(inner);
        }

        internal static void AddNotice(string text)
        {
            lock (s_notices)
            {
                s_notices.Add(text);
            }
        }

        internal static List<string> TakeNotices()
        {
            lock (s_notices)
            {
                List<string> notices = s_notices.ToList();
                s_notices.Clear();
                return notices;
            }
        }

        internal static void RemovePrompt(DevicePrompt prompt)
        {
            lock (s_prompts)
            {
                s_prompts.Remove(prompt);
            }
        }

        internal static List<DevicePrompt> PromptSnapshot()
        {
            lock (s_prompts)
            {
                return s_prompts.ToList();
            }
        }

        internal static int PromptCount
        {
            get
            {
                lock (s_prompts)
                {
                    return s_prompts.Count;
                }
            }
        }

        // A new app start: nothing of the previous app stays above the page.
        internal static void Reset()
        {
            s_popups.Clear();
            lock (s_prompts)
            {
                s_prompts.Clear();
            }
            lock (s_browserHistory)
            {
                s_browserHistory.Clear();
            }
            lock (s_notices)
            {
                s_notices.Clear();
            }
            s_loading.Clear();
        }
    }

    // A view the device's `refresh` command can pull down (a plug-in's pull-to-refresh control).
    public interface IPullToRefreshView
    {
        bool IsPullToRefreshEnabled { get; }

        void BeginRefresh();
    }

    public class DevicePrompt
    {
        readonly TaskCompletionSource<string> _answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal DevicePrompt(string title, string message, string[] buttons)
        {
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => b != null).ToList().AsReadOnly();
        }

        public string Title { get; }

        public string Message { get; }

        public IReadOnlyList<string> Buttons { get; }

        internal Task<string> Task => _answer.Task;

        // Removes it from Prompts and completes the task with the button's text (one of Buttons).
        public void Answer(string button)
        {
            if (!Buttons.Contains(button))
            {
                throw new ArgumentException($"\"{button}\" is not one of the buttons: {string.Join(", ", Buttons)}", nameof(button));
            }
            DeviceHost.RemovePrompt(this);
            _answer.TrySetResult(button);
        }

        // What the back button does: the last (cancelling) button, or null when there is none.
        public void Dismiss()
        {
            DeviceHost.RemovePrompt(this);
            _answer.TrySetResult(Buttons.Count > 0 ? Buttons[Buttons.Count - 1] : null);
        }
    }
}
