// Stand-in for Xamarin.Forms: pages (Page, ContentPage, NavigationPage, MasterDetailPage), toolbar items and
// INavigation with the appearing/disappearing lifecycle.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Xamarin.Forms' INavigation also has RemovePage, ModalStack and overloads that take an
    /// animated flag; this stub has only these members, so code that uses the others does not
    /// compile against it.
    /// </summary>
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }

        void InsertPageBefore(Page page, Page before);

        Task<Page> PopAsync();

        Task<Page> PopModalAsync();

        Task PopToRootAsync(bool animated);

        Task PushAsync(Page page);

        Task PushModalAsync(Page page);
    }

    // An element's Navigation. Each call looks up the tree from the element for the NavigationPage to act on:
    // a NavigationPage, or a MasterDetailPage's Detail when that is one (the menu and its pages push into the
    // detail). With none (a page outside any NavigationPage, or a modal page), stack operations throw as
    // Xamarin.Forms on Android does ("PushAsync is not supported globally on Android, please use a
    // NavigationPage."). Modal operations always act on the application's modal stack. A page not yet in any tree
    // keeps its pushes until it is put in one, as Xamarin.Forms does.
    internal sealed class NavigationProxy : INavigation
    {
        readonly Element _owner;
        readonly List<Page> _pending = new List<Page>();

        public NavigationProxy(Element owner)
        {
            _owner = owner;
        }

        public IReadOnlyList<Page> NavigationStack => FindNavigationPage()?.Stack.ToList() ?? new List<Page>();

        public void InsertPageBefore(Page page, Page before)
        {
            Required(nameof(InsertPageBefore)).InsertPageBeforeCore(page, before);
        }

        public Task<Page> PopAsync()
        {
            return Required(nameof(PopAsync)).PopAsyncCore(true);
        }

        public Task<Page> PopModalAsync()
        {
            // The modal page is removed at once and the task is already complete when returned,
            // unlike Xamarin.Forms, whose task completes when the platform has finished removing
            // the page.
            return Task.FromResult(RequiredApplication().PopModal());
        }

        public Task PopToRootAsync(bool animated)
        {
            return Required(nameof(PopToRootAsync)).PopToRootAsyncCore(animated);
        }

        public Task PushAsync(Page page)
        {
            if (_owner.Parent == null && FindNavigationPage() == null)
            {
                _pending.Add(page);
                return Task.CompletedTask;
            }
            return Required(nameof(PushAsync)).PushAsyncCore(page, true);
        }

        // After the operation that put the page in a tree, the pushes it kept are made.
        internal void PushPending()
        {
            if (_pending.Count == 0)
            {
                return;
            }
            DeviceHost.BeginInvoke(() =>
            {
                NavigationPage navigationPage = FindNavigationPage();
                while (navigationPage != null && _pending.Count > 0)
                {
                    Page page = _pending[0];
                    _pending.RemoveAt(0);
                    navigationPage.PushAsyncCore(page, false);
                }
            });
        }

        public Task PushModalAsync(Page page)
        {
            RequiredApplication().PushModal(page);
            return Task.CompletedTask;
        }

        NavigationPage FindNavigationPage()
        {
            for (Element element = _owner; element != null; element = element.Parent)
            {
                if (element is NavigationPage navigationPage)
                {
                    return navigationPage;
                }
                if (element is MasterDetailPage masterDetail && masterDetail.Detail is NavigationPage detail)
                {
                    return detail;
                }
            }
            return null;
        }

        NavigationPage Required(string operation)
        {
            NavigationPage navigationPage = FindNavigationPage();
            if (navigationPage == null)
            {
                throw new InvalidOperationException($"{operation} is not supported globally on Android, please use a NavigationPage.");
            }
            return navigationPage;
        }

        static Application RequiredApplication()
        {
            return Application.Current ?? throw new InvalidOperationException("There is no Application to show the page on.");
        }
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);

        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource),
            typeof(Page), null);

        readonly ToolbarItemCollection _toolbarItems;
        bool _hasAppeared;

        public Page()
        {
            _toolbarItems = new ToolbarItemCollection(this);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ImageSource IconImageSource
        {
            get => (ImageSource)GetValue(IconImageSourceProperty);
            set => SetValue(IconImageSourceProperty, value);
        }

        [Obsolete("Icon is obsolete as of 4.0.0. Please use IconImageSource instead.")]
        public FileImageSource Icon
        {
            get => IconImageSource as FileImageSource;
            set => IconImageSource = value;
        }

        public IList<ToolbarItem> ToolbarItems => _toolbarItems;

        // True between SendAppearing and SendDisappearing: the page is on the screen.
        internal bool HasAppeared => _hasAppeared;

        // The platform calls these as the page comes on and goes off the screen; containers pass them on
        // to the pages they show.
        public void SendAppearing()
        {
            if (_hasAppeared)
            {
                return;
            }
            _hasAppeared = true;
            OnAppearing();
            foreach (Page child in ShownChildren())
            {
                child?.SendAppearing();
            }
        }

        public void SendDisappearing()
        {
            if (!_hasAppeared)
            {
                return;
            }
            foreach (Page child in ShownChildren())
            {
                child?.SendDisappearing();
            }
            _hasAppeared = false;
            OnDisappearing();
        }

        public bool SendBackButtonPressed()
        {
            return OnBackButtonPressed();
        }

        /// <summary>
        /// Xamarin.Forms raises the Page.Appearing and Page.Disappearing events along with these
        /// calls; this stub has no such events, so only overrides of these methods see the
        /// lifecycle.
        /// </summary>
        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        // Default: a modal page closes itself; any other page leaves the back press to the system.
        protected virtual bool OnBackButtonPressed()
        {
            if (!(Parent is Application application) || ReferenceEquals(this, application.MainPage))
            {
                return false;
            }
            if (application.ModalPages.LastOrDefault() == this)
            {
                application.PopModal();
                return true;
            }
            return false;
        }

        // The pages this container shows on the screen with it.
        internal virtual IEnumerable<Page> ShownChildren()
        {
            yield break;
        }

        internal override IEnumerable<BindableObject> OtherBindingChildren()
        {
            foreach (ToolbarItem item in _toolbarItems)
            {
                yield return item;
            }
            if (NavigationPage.GetTitleView(this) is View titleView)
            {
                yield return titleView;
            }
        }

        sealed class ToolbarItemCollection : Collection<ToolbarItem>
        {
            readonly Page _owner;

            public ToolbarItemCollection(Page owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, ToolbarItem item)
            {
                base.InsertItem(index, item ?? throw new ArgumentNullException(nameof(item)));
                item.Parent = _owner;
            }

            protected override void SetItem(int index, ToolbarItem item)
            {
                Detach(this[index]);
                base.SetItem(index, item);
                item.Parent = _owner;
            }

            protected override void RemoveItem(int index)
            {
                Detach(this[index]);
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (ToolbarItem item in this)
                {
                    Detach(item);
                }
                base.ClearItems();
            }

            void Detach(ToolbarItem item)
            {
                if (ReferenceEquals(item.Parent, _owner))
                {
                    item.Parent = null;
                }
            }
        }
    }

    public class TemplatedPage : Page
    {
    }

    [ContentProperty("Content")]
    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (bindable, oldValue, newValue) => ((Element)bindable).ReplaceLogicalChild((Element)oldValue, (Element)newValue));

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }
    }

    /// <summary>
    /// Unlike Xamarin.Forms' NavigationPage, this stub raises no Pushed, Popped or PoppedToRoot
    /// events and has no SetHasBackButton; changes to the stack show only in CurrentPage, RootPage
    /// and the appearing and disappearing calls.
    /// </summary>
    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool),
            typeof(NavigationPage), true);

        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool),
            typeof(NavigationPage), true);

        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if (oldValue is View oldView && ReferenceEquals(oldView.Parent, bindable))
                {
                    oldView.Parent = null;
                }
                if (newValue is View newView && bindable is Element owner)
                {
                    newView.Parent = owner;
                }
            });

        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color),
            typeof(NavigationPage), Color.Default);

        static readonly BindablePropertyKey CurrentPagePropertyKey = BindableProperty.CreateReadOnly(nameof(CurrentPage), typeof(Page),
            typeof(NavigationPage), null);

        public static readonly BindableProperty CurrentPageProperty = CurrentPagePropertyKey.BindableProperty;

        static readonly BindablePropertyKey RootPagePropertyKey = BindableProperty.CreateReadOnly(nameof(RootPage), typeof(Page), typeof(NavigationPage), null);

        public static readonly BindableProperty RootPageProperty = RootPagePropertyKey.BindableProperty;

        readonly List<Page> _stack = new List<Page>();

        public NavigationPage(Page root)
        {
            PushPage(root ?? throw new ArgumentNullException(nameof(root)));
        }

        public Color BarBackgroundColor
        {
            get => (Color)GetValue(BarBackgroundColorProperty);
            set => SetValue(BarBackgroundColorProperty, value);
        }

        public Page CurrentPage => (Page)GetValue(CurrentPageProperty);

        public Page RootPage => (Page)GetValue(RootPageProperty);

        internal IReadOnlyList<Page> Stack => _stack;

        public static bool GetHasNavigationBar(BindableObject page)
        {
            return (bool)page.GetValue(HasNavigationBarProperty);
        }

        public static void SetHasNavigationBar(BindableObject page, bool value)
        {
            page.SetValue(HasNavigationBarProperty, value);
        }

        public static bool GetHasBackButton(Page page)
        {
            return (bool)page.GetValue(HasBackButtonProperty);
        }

        public static View GetTitleView(BindableObject bindable)
        {
            return (View)bindable.GetValue(TitleViewProperty);
        }

        public static void SetTitleView(BindableObject bindable, View value)
        {
            bindable.SetValue(TitleViewProperty, value);
        }

        internal override IEnumerable<Page> ShownChildren()
        {
            yield return CurrentPage;
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed())
            {
                return true;
            }
            if (_stack.Count > 1)
            {
                PopAsyncCore(true);
                return true;
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// The animated flag is ignored and the task is already complete when returned, where
        /// Xamarin.Forms completes it only after the platform has shown the page.
        /// </summary>
        internal Task PushAsyncCore(Page page, bool animated)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            if (page.Parent != null || _stack.Contains(page))
            {
                throw new InvalidOperationException("Page must not already have a parent.");
            }
            Page previous = CurrentPage;
            bool shown = HasAppeared;
            if (shown)
            {
                previous?.SendDisappearing();
            }
            PushPage(page);
            if (shown)
            {
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// This also ignores animated and completes at once, unlike Xamarin.Forms, whose task
        /// completes when the platform has removed the page.
        /// </summary>
        internal Task<Page> PopAsyncCore(bool animated)
        {
            if (_stack.Count <= 1)
            {
                return Task.FromResult<Page>(null);
            }
            Page page = _stack[_stack.Count - 1];
            bool shown = HasAppeared;
            if (shown)
            {
                page.SendDisappearing();
            }
            _stack.RemoveAt(_stack.Count - 1);
            RemoveLogicalChild(page);
            SetValue(CurrentPagePropertyKey, _stack[_stack.Count - 1]);
            if (shown)
            {
                CurrentPage.SendAppearing();
            }
            return Task.FromResult(page);
        }

        internal Task PopToRootAsyncCore(bool animated)
        {
            if (_stack.Count <= 1)
            {
                return Task.CompletedTask;
            }
            Page top = CurrentPage;
            bool shown = HasAppeared;
            if (shown)
            {
                top.SendDisappearing();
            }
            while (_stack.Count > 1)
            {
                Page page = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
                RemoveLogicalChild(page);
            }
            SetValue(CurrentPagePropertyKey, _stack[0]);
            if (shown)
            {
                CurrentPage.SendAppearing();
            }
            return Task.CompletedTask;
        }

        internal void InsertPageBeforeCore(Page page, Page before)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            if (before == null)
            {
                throw new ArgumentNullException(nameof(before));
            }
            int index = _stack.IndexOf(before);
            if (index < 0)
            {
                throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            }
            if (_stack.Contains(page))
            {
                throw new ArgumentException("Cannot insert page which is already in the navigation stack");
            }
            _stack.Insert(index, page);
            InsertLogicalChild(index, page);
            if (index == 0)
            {
                SetValue(RootPagePropertyKey, page);
            }
        }

        void PushPage(Page page)
        {
            _stack.Add(page);
            AddLogicalChild(page);
            if (_stack.Count == 1)
            {
                SetValue(RootPagePropertyKey, page);
            }
            SetValue(CurrentPagePropertyKey, page);
        }
    }

    public class MasterDetailPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(MasterDetailPage),
            false, BindingMode.TwoWay);

        public static readonly BindableProperty MasterBehaviorProperty = BindableProperty.Create(nameof(MasterBehavior), typeof(MasterBehavior),
            typeof(MasterDetailPage), MasterBehavior.Default);

        Page _master;
        Page _detail;

        public Page Master
        {
            get => _master;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                if (value.Title == null)
                {
                    throw new InvalidOperationException("Title property must be set on Master page");
                }
                Replace(ref _master, value);
            }
        }

        public Page Detail
        {
            get => _detail;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                Replace(ref _detail, value);
            }
        }

        public bool IsPresented
        {
            get => (bool)GetValue(IsPresentedProperty);
            set => SetValue(IsPresentedProperty, value);
        }

        public MasterBehavior MasterBehavior
        {
            get => (MasterBehavior)GetValue(MasterBehaviorProperty);
            set => SetValue(MasterBehaviorProperty, value);
        }

        internal override IEnumerable<Page> ShownChildren()
        {
            yield return _master;
            yield return _detail;
        }

        // Back closes the open menu first, then goes to the detail's pages.
        protected override bool OnBackButtonPressed()
        {
            if (IsPresented)
            {
                if (_master != null && _master.SendBackButtonPressed())
                {
                    return true;
                }
                IsPresented = false;
                return true;
            }
            if (_detail != null && _detail.SendBackButtonPressed())
            {
                return true;
            }
            return base.OnBackButtonPressed();
        }

        void Replace(ref Page field, Page value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (ReferenceEquals(field, value))
            {
                return;
            }
            Page old = field;
            bool shown = HasAppeared;
            if (shown)
            {
                old?.SendDisappearing();
            }
            field = value;
            ReplaceLogicalChild(old, value);
            if (shown)
            {
                value.SendAppearing();
            }
            OnPropertyChanged(propertyName);
        }
    }

    public class BaseMenuItem : Element
    {
        internal BaseMenuItem()
        {
        }
    }

    public class MenuItem : BaseMenuItem
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem), null);

        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource),
            typeof(MenuItem), null);

        public event EventHandler Clicked;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ImageSource IconImageSource
        {
            get => (ImageSource)GetValue(IconImageSourceProperty);
            set => SetValue(IconImageSourceProperty, value);
        }

        // What a tap on the item does: Clicked.
        public void Activate()
        {
            // Only Clicked is raised here; activating a MenuItem in Xamarin.Forms also executes
            // its Command, a property this stub lacks.
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ToolbarItem : MenuItem
    {
        public static readonly BindableProperty OrderProperty = BindableProperty.Create(nameof(Order), typeof(ToolbarItemOrder), typeof(ToolbarItem),
            ToolbarItemOrder.Default, validateValue: (bindable, value) => Enum.IsDefined(typeof(ToolbarItemOrder), value));

        public static readonly BindableProperty PriorityProperty = BindableProperty.Create(nameof(Priority), typeof(int), typeof(ToolbarItem), 0);

        public ToolbarItem()
        {
        }

        public ToolbarItemOrder Order
        {
            get => (ToolbarItemOrder)GetValue(OrderProperty);
            set => SetValue(OrderProperty, value);
        }

        public int Priority
        {
            get => (int)GetValue(PriorityProperty);
            set => SetValue(PriorityProperty, value);
        }
    }
}
