// Stand-in for Xamarin.Forms: Application (Current, MainPage, modal stack, resources, properties, lifecycle
// driven by the device), MessagingCenter, Device, DependencyService, Command and the view animations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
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
                OnPropertyChanging();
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
                OnPropertyChanging();
                _resources = value;
                OnPropertyChanged();
            }
        }

        bool IResourcesProvider.IsResourcesCreated => _resources != null;

        // Kept in memory for the life of the process.
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public event EventHandler<ModalPushedEventArgs> ModalPushed;

        public event EventHandler<ModalPoppedEventArgs> ModalPopped;

        // Set by the device once LoadApplication has started the app.
        internal bool IsRunning { get; set; }

        internal IReadOnlyList<Page> ModalPages => _modalPages;

        // The page on top: the last modal page, else MainPage.
        internal Page TopPage => _modalPages.LastOrDefault() ?? _mainPage;

        public Task SavePropertiesAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        internal void SendStart()
        {
            OnStart();
        }

        internal void SendSleep()
        {
            OnSleep();
        }

        internal void SendResume()
        {
            OnResume();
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
            ModalPushed?.Invoke(this, new ModalPushedEventArgs(page));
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
            ModalPopped?.Invoke(this, new ModalPoppedEventArgs(page));
            return page;
        }
    }

    public class ModalEventArgs : EventArgs
    {
        public ModalEventArgs(Page modal)
        {
            Modal = modal;
        }

        public Page Modal { get; }
    }

    public class ModalPushedEventArgs : ModalEventArgs
    {
        public ModalPushedEventArgs(Page modal) : base(modal)
        {
        }
    }

    public class ModalPoppedEventArgs : ModalEventArgs
    {
        public ModalPoppedEventArgs(Page modal) : base(modal)
        {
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

        static readonly List<Subscription> s_subscriptions = new List<Subscription>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            Deliver(typeof(TSender), typeof(TArgs), sender, message, args);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            Deliver(typeof(TSender), null, sender, message, null);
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

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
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
                ArgsType = null,
                Source = source,
                Callback = (s, a) => callback((TSender)s)
            });
        }

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
        {
            Remove(subscriber, message, typeof(TSender), typeof(TArgs));
        }

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            Remove(subscriber, message, typeof(TSender), null);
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
        public const string UWP = "UWP";
        public const string macOS = "macOS";
        public const string GTK = "GTK";
        public const string Tizen = "Tizen";
        public const string WPF = "WPF";

        public static string RuntimePlatform
        {
            get
            {
                string platform = Environment.GetEnvironmentVariable("MIROVIO_PLATFORM");
                return string.Equals(platform, iOS, StringComparison.OrdinalIgnoreCase) ? iOS : Android;
            }
        }

        public static TargetIdiom Idiom
        {
            get
            {
                string idiom = Environment.GetEnvironmentVariable("MIROVIO_IDIOM");
                return string.Equals(idiom, "Tablet", StringComparison.OrdinalIgnoreCase) ? TargetIdiom.Tablet : TargetIdiom.Phone;
            }
        }

        public static bool IsInvokeRequired => DeviceHost.IsInvokeRequired;

        public static void BeginInvokeOnMainThread(Action action)
        {
            DeviceHost.BeginInvoke(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            var done = new TaskCompletionSource<object>();
            BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                    done.SetResult(null);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        public static void OpenUri(Uri uri)
        {
            DeviceHost.OpenBrowser(uri.OriginalString);
        }

        // Runs the callback on the UI loop every interval while it returns true.
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => DeviceHost.BeginInvoke(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public static double GetNamedSize(NamedSize size, Element targetElement)
        {
            return GetNamedSize(size, targetElement?.GetType());
        }

        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            return GetNamedSize(size, targetElementType, false);
        }

        // Android's sizes, as Xamarin.Forms reports them.
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                default:
                    return 14;
            }
        }
    }

    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType)
        {
            Implementor = implementorType;
        }

        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> s_implementations = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> s_instances = new Dictionary<Type, object>();

        public static void Register<T>() where T : class
        {
            lock (s_implementations)
            {
                s_implementations[typeof(T)] = typeof(T);
            }
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (s_implementations)
            {
                s_implementations[typeof(T)] = typeof(TImpl);
            }
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (s_implementations)
            {
                if (!s_implementations.TryGetValue(typeof(T), out Type implementation))
                {
                    implementation = FindByAttribute(typeof(T));
                    if (implementation == null)
                    {
                        return null;
                    }
                    s_implementations[typeof(T)] = implementation;
                }
                if (fetchTarget == DependencyFetchTarget.NewInstance)
                {
                    return (T)Activator.CreateInstance(implementation);
                }
                if (!s_instances.TryGetValue(typeof(T), out object instance))
                {
                    instance = Activator.CreateInstance(implementation);
                    s_instances[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }

        static Type FindByAttribute(Type service)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                foreach (DependencyAttribute attribute in assembly.GetCustomAttributes<DependencyAttribute>())
                {
                    if (attribute.Implementor != null && service.IsAssignableFrom(attribute.Implementor))
                    {
                        return attribute.Implementor;
                    }
                }
            }
            return null;
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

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

        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute)
        {
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }

        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
            if (canExecute == null)
            {
                throw new ArgumentNullException(nameof(canExecute));
            }
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public void ChangeCanExecute()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    // Animations end at once: the final value is set and the task completes (false: not cancelled).
    public static class ViewExtensions
    {
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            view.Opacity = opacity;
            return Task.FromResult(false);
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            view.Scale = scale;
            return Task.FromResult(false);
        }
    }
}
