// Stand-in for Microsoft.AppCenter.Push 4.x (namespace Microsoft.AppCenter.Push): a notification the device
// receives (its `push Title|Message|key=value` command, DeviceHost.PushReceived) is raised as
// Push.PushNotificationReceived on the UI loop. A handler belongs to the app that was running when it subscribed:
// once the device starts another app (a restart, which on a phone is a new process), the old app's handlers stop.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Microsoft.AppCenter.Push
{
    public class PushNotificationReceivedEventArgs : EventArgs
    {
        public string Title;

        public string Message;

        public IDictionary<string, string> CustomData;
    }

    public class Push
    {
        private static readonly object Gate = new object();
        private static readonly List<KeyValuePair<Application, EventHandler<PushNotificationReceivedEventArgs>>> Handlers =
            new List<KeyValuePair<Application, EventHandler<PushNotificationReceivedEventArgs>>>();
        private static bool _hooked;

        private Push()
        {
        }

        public static event EventHandler<PushNotificationReceivedEventArgs> PushNotificationReceived
        {
            add
            {
                if (value == null)
                {
                    return;
                }
                lock (Gate)
                {
                    Handlers.Add(new KeyValuePair<Application, EventHandler<PushNotificationReceivedEventArgs>>(Application.Current, value));
                    if (!_hooked)
                    {
                        _hooked = true;
                        DeviceHost.PushReceived += OnDevicePush;
                    }
                }
            }
            remove
            {
                lock (Gate)
                {
                    var index = Handlers.FindLastIndex(h => h.Value == value);
                    if (index >= 0)
                    {
                        Handlers.RemoveAt(index);
                    }
                }
            }
        }

        // On Android a notification that arrives while the app runs has its title and message; one that was
        // tapped in the tray has neither (null), only its custom data.
        private static void OnDevicePush(string title, string message, IDictionary<string, string> customData)
        {
            List<EventHandler<PushNotificationReceivedEventArgs>> handlers;
            lock (Gate)
            {
                var current = Application.Current;
                Handlers.RemoveAll(h => h.Key != null && !ReferenceEquals(h.Key, current));
                handlers = Handlers.Select(h => h.Value).ToList();
            }
            var args = new PushNotificationReceivedEventArgs
            {
                Title = string.IsNullOrEmpty(title) ? null : title,
                Message = string.IsNullOrEmpty(message) ? null : message,
                CustomData = new Dictionary<string, string>(customData ?? new Dictionary<string, string>())
            };
            foreach (var handler in handlers)
            {
                handler(null, args);
            }
        }
    }
}
