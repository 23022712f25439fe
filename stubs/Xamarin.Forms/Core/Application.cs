// Stand-in for Xamarin.Forms: Application (Current, MainPage, modal stack, resources, properties, lifecycle
// driven by the device), MessagingCenter, Device, Command and the view animations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Application : Element, IResourcesProvider
    {
        static Application s_current;

        readonly List<Page> _modalPages = new List<Page>();
        Page _mainPage;
        ResourceDictionary _resources;

        public Application()
        {
            Current = this;
        }

        public static Application Current
        {
            get => s_current;
            set => s_current = value;
        }

        // Setting it while the app runs replaces what is on the screen: the modal pages close, the old page
        // gets Disappearing and the new one Appearing.
        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                if (ReferenceEquals(_mainPage, value))
                {
                    return;
                }
                Page old = _mainPage;
                if (IsRunning)
                {
                    Page covering = _modalPages.LastOrDefault() ?? old;
                    covering?.SendDisappearing();
                    foreach (Page modal in _modalPages)
                    {
                        modal.Parent = null;
                    }
                    _modalPages.Clear();
                }
                _mainPage = value;
                ReplaceLogicalChild(old, value);
                if (IsRunning)
                {
                    value.SendAppearing();
                }
                OnPropertyChanged();
            }
        }

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set
            {
                if (ReferenceEquals(_resources, value))
                {
                    return;
                }
                _resources = value;
                OnPropertyChanged();
            }
        }

        bool IResourcesProvider.IsResourcesCreated => _resources != null;

        // Kept in memory for the life of the process.
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        // Set by the device once LoadApplication has started the app.
        internal bool IsRunning { get; set; }

        internal IReadOnlyList<Page> ModalPages => _modalPages;

        // The page on top: the last modal page, else MainPage.
        internal Page TopPage => _modalPages.LastOrDefault() ?? _mainPage;

        protected virtual void OnStart()
        {
        }

        internal void SendStart()
        {
            OnStart();
        }

        internal void PushModal(Page page)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            Page covered = TopPage;
            _modalPages.Add(page);
            page.Parent = this;
            if (IsRunning)
            {
                covered?.SendDisappearing();
                page.SendAppearing();
            }
        }

        internal Page PopModal()
        {
            if (_modalPages.Count == 0)
            {
                throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            }
            Page page = _modalPages[_modalPages.Count - 1];
            if (IsRunning)
            {
                page.SendDisappearing();
            }
            _modalPages.RemoveAt(_modalPages.Count - 1);
            if (ReferenceEquals(page.Parent, this))
            {
                page.Parent = null;
            }
            if (IsRunning)
            {
                TopPage?.SendAppearing();
            }
            return page;
        }
    }

    // Subscribers are held strongly; the device clears them when it starts a new app.
    public class MessagingCenter
    {
        sealed class Subscription
        {
            public object Subscriber;
            public string Message;
            public Type SenderType;
            public Type ArgsType;
            public object Source;
            public Action<object, object> Callback;
        }

        /// <summary>
        /// Entries hold the subscriber itself, not a weak reference as Xamarin.Forms does, so a
        /// subscriber that never unsubscribes stays alive and keeps getting messages until
        /// ClearSubscribers runs.
        /// </summary>
        static readonly List<Subscription> s_subscriptions = new List<Subscription>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            Deliver(typeof(TSender), typeof(TArgs), sender, message, args);
        }

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null)
            where TSender : class
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            Add(new Subscription
            {
                Subscriber = subscriber,
                Message = message,
                SenderType = typeof(TSender),
                ArgsType = typeof(TArgs),
                Source = source,
                Callback = (s, a) => callback((TSender)s, (TArgs)a)
            });
        }

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
        {
            Remove(subscriber, message, typeof(TSender), typeof(TArgs));
        }

        internal static void ClearSubscribers()
        {
            lock (s_subscriptions)
            {
                s_subscriptions.Clear();
            }
        }

        static void Add(Subscription subscription)
        {
            if (subscription.Message == null)
            {
                throw new ArgumentNullException("message");
            }
            lock (s_subscriptions)
            {
                s_subscriptions.Add(subscription);
            }
        }

        static void Remove(object subscriber, string message, Type senderType, Type argsType)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }
            lock (s_subscriptions)
            {
                s_subscriptions.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber) && s.Message == message
                    && s.SenderType == senderType && s.ArgsType == argsType);
            }
        }

        static void Deliver(Type senderType, Type argsType, object sender, string message, object args)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            List<Subscription> targets;
            lock (s_subscriptions)
            {
                targets = s_subscriptions.Where(s => s.Message == message && s.SenderType == senderType && s.ArgsType == argsType).ToList();
            }
            foreach (Subscription subscription in targets)
            {
                bool stillSubscribed;
                lock (s_subscriptions)
                {
                    stillSubscribed = s_subscriptions.Contains(subscription);
                }
                if (stillSubscribed && (subscription.Source == null || ReferenceEquals(subscription.Source, sender)))
                {
                    subscription.Callback(sender, args);
                }
            }
        }
    }

    // The device: platform and idiom come from MIROVIO_PLATFORM / MIROVIO_IDIOM, read at each use.
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";

        public static string RuntimePlatform
        {
            get
            {
                string platform = Environment.GetEnvironmentVariable("MIROVIO_PLATFORM");
                // An unset variable or any value other than iOS, in any letter case, gives
                // Android, where Xamarin.Forms reports the platform it actually runs on.
                return string.Equals(platform, iOS, StringComparison.OrdinalIgnoreCase) ? iOS : Android;
            }
        }

        public static TargetIdiom Idiom
        {
            get
            {
                string idiom = Environment.GetEnvironmentVariable("MIROVIO_IDIOM");
                // Only Tablet, in any letter case, gives Tablet; anything else, unset included,
                // gives Phone, so Desktop, TV and Watch never come up here.
                return string.Equals(idiom, "Tablet", StringComparison.OrdinalIgnoreCase) ? TargetIdiom.Tablet : TargetIdiom.Phone;
            }
        }

        public static void BeginInvokeOnMainThread(Action action)
        {
            DeviceHost.BeginInvoke(action);
        }

        public static void OpenUri(Uri uri)
        {
            DeviceHost.OpenBrowser(uri.OriginalString);
        }

        // Android's sizes, as Xamarin.Forms reports them.
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            // Only Small and Medium match Android: Micro and Large fall to the default and come
            // out as 14, where Xamarin.Forms on Android gives Micro a smaller size and Large a
            // larger one.
            switch (size)
            {
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                default:
                    return 14;
            }
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;

        public Command(Action<object> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action execute) : this(o => execute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }

        // Never raised: a Command can always execute.
        public event EventHandler CanExecuteChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    // Nothing is drawn, so animations end at once: the task completes (false: not cancelled).
    public static class ViewExtensions
    {
        /// <summary>
        /// The view's Opacity is left as it was, whereas Xamarin.Forms ends the animation with the
        /// view at the given opacity.
        /// </summary>
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            return Task.FromResult(false);
        }

        /// <summary>
        /// Likewise Scale stays unchanged here, whereas Xamarin.Forms leaves the view at the given
        /// scale.
        /// </summary>
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            return Task.FromResult(false);
        }
    }
}
