// Stand-in for Xamarin.Forms: Element (parent, logical children, names), NavigableElement (Navigation,
// Style), VisualElement (visibility, enabled, sizes and colours stored, focus), View (options, gestures).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Models the element tree: setting Parent passes the parent's binding context down, logical
    /// children and gesture recognizers are parented to their owner, and visual elements keep their
    /// bindable values and a focus state.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public interface IResourcesProvider
    {
        bool IsResourcesCreated { get; }

        ResourceDictionary Resources { get; set; }
    }

    public class FocusEventArgs : EventArgs
    {
    }

    public abstract class Element : BindableObject
    {
        readonly List<Element> _logicalChildren = new List<Element>();
        Element _parent;
        string _styleId;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (ReferenceEquals(_parent, value))
                {
                    return;
                }
                _parent = value;
                SetInheritedBindingContext(this, value?.BindingContext);
                OnPropertyChanged();
                (this as NavigableElement)?.PushPending();
            }
        }

        // The element's children in tree order (layout children, page content, navigation stack, list rows...).
        // Public here so the device screen and the plug-ins can walk the tree.
        public IReadOnlyList<Element> LogicalChildren => _logicalChildren.AsReadOnly();

        public string StyleId
        {
            get => _styleId;
            set
            {
                if (_styleId == value)
                {
                    return;
                }
                _styleId = value;
                OnPropertyChanged();
            }
        }

        // Looks the name up in the nearest name scope (the page or template the XAML registered it in).
        public object FindByName(string name)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                INameScope scope = NameScope.GetNameScope(element);
                if (scope != null)
                {
                    return scope.FindByName(name);
                }
            }
            throw new InvalidOperationException("this element is not in a namescope");
        }

        protected override void OnBindingContextChanged()
        {
            object context = BindingContext;
            foreach (Element child in _logicalChildren.ToArray())
            {
                SetInheritedBindingContext(child, context);
            }
            foreach (BindableObject other in OtherBindingChildren())
            {
                SetInheritedBindingContext(other, context);
            }
            base.OnBindingContextChanged();
        }

        // Children that are not logical children but share the binding context (gestures, toolbar items, title view).
        internal virtual IEnumerable<BindableObject> OtherBindingChildren()
        {
            yield break;
        }

        // Adds a logical child: sets its parent (the binding context flows to it) and keeps the tree order.
        // Plug-in controls use these to hang the parts they are built from under themselves.
        protected void AddLogicalChild(Element child)
        {
            InsertLogicalChild(_logicalChildren.Count, child);
        }

        protected void RemoveLogicalChild(Element child)
        {
            if (child == null || !_logicalChildren.Remove(child))
            {
                return;
            }
            if (ReferenceEquals(child.Parent, this))
            {
                child.Parent = null;
            }
        }

        internal void InsertLogicalChild(int index, Element child)
        {
            if (child == null)
            {
                throw new ArgumentNullException(nameof(child));
            }
            _logicalChildren.Insert(Math.Min(index, _logicalChildren.Count), child);
            child.Parent = this;
        }

        internal void ReplaceLogicalChild(Element oldChild, Element newChild)
        {
            int index = oldChild != null ? _logicalChildren.IndexOf(oldChild) : -1;
            if (oldChild != null)
            {
                RemoveLogicalChild(oldChild);
            }
            if (newChild != null)
            {
                InsertLogicalChild(index < 0 ? _logicalChildren.Count : index, newChild);
            }
        }

        internal void RemoveLogicalChildInternal(Element child)
        {
            RemoveLogicalChild(child);
        }
    }

    public class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((Style)oldValue)?.Unapply(bindable);
                ((Style)newValue)?.Apply(bindable);
            });

        NavigationProxy _navigation;

        internal NavigableElement()
        {
        }

        // A page's Navigation forwards, when called, to the nearest NavigationPage up the tree (see NavigationProxy).
        public INavigation Navigation => _navigation ?? (_navigation = new NavigationProxy(this));

        internal void PushPending()
        {
            _navigation?.PushPending();
        }

        public Style Style
        {
            get => (Style)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }
    }

    public class VisualElement : NavigableElement, IResourcesProvider
    {
        public new static readonly BindableProperty StyleProperty = NavigableElement.StyleProperty;

        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);

        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);

        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color),
            typeof(VisualElement), Color.Default);

        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);

        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);

        static readonly BindablePropertyKey IsFocusedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsFocused), typeof(bool),
            typeof(VisualElement), false);

        public static readonly BindableProperty IsFocusedProperty = IsFocusedPropertyKey.BindableProperty;

        ResourceDictionary _resources;

        public event EventHandler<FocusEventArgs> Focused;

        public event EventHandler<FocusEventArgs> Unfocused;

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public double WidthRequest
        {
            get => (double)GetValue(WidthRequestProperty);
            set => SetValue(WidthRequestProperty, value);
        }

        public double HeightRequest
        {
            get => (double)GetValue(HeightRequestProperty);
            set => SetValue(HeightRequestProperty, value);
        }

        public bool IsFocused => (bool)GetValue(IsFocusedProperty);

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

        // The device has one focused element at a time; focusing another unfocuses it (raising Unfocused).
        public bool Focus()
        {
            // Unlike Xamarin.Forms, where Focus raises FocusChangeRequested and returns false when
            // no renderer handles it, this stub always succeeds with no platform at all. It
            // unfocuses the element held in the static FocusTracker, records itself there, sets
            // IsFocused and raises Focused, then returns true, so one element across all trees
            // holds focus and it follows the last call.
            if (IsFocused)
            {
                return true;
            }
            VisualElement previous = FocusTracker.Focused;
            if (previous != null && !ReferenceEquals(previous, this))
            {
                previous.Unfocus();
            }
            FocusTracker.Focused = this;
            SetValue(IsFocusedPropertyKey, true);
            Focused?.Invoke(this, new FocusEventArgs());
            return true;
        }

        public void Unfocus()
        {
            // This also acts at once, where Xamarin.Forms only asks the platform through
            // FocusChangeRequested. It clears the tracker only if the tracker still points here,
            // then sets IsFocused to false and raises Unfocused.
            if (!IsFocused)
            {
                return;
            }
            if (ReferenceEquals(FocusTracker.Focused, this))
            {
                FocusTracker.Focused = null;
            }
            SetValue(IsFocusedPropertyKey, false);
            Unfocused?.Invoke(this, new FocusEventArgs());
        }
    }

    internal static class FocusTracker
    {
        public static VisualElement Focused;
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions),
            typeof(View), LayoutOptions.Fill);

        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions),
            typeof(View), LayoutOptions.Fill);

        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        readonly GestureCollection _gestureRecognizers;

        protected internal View()
        {
            _gestureRecognizers = new GestureCollection(this);
        }

        public LayoutOptions HorizontalOptions
        {
            get => (LayoutOptions)GetValue(HorizontalOptionsProperty);
            set => SetValue(HorizontalOptionsProperty, value);
        }

        public LayoutOptions VerticalOptions
        {
            get => (LayoutOptions)GetValue(VerticalOptionsProperty);
            set => SetValue(VerticalOptionsProperty, value);
        }

        public Thickness Margin
        {
            get => (Thickness)GetValue(MarginProperty);
            set => SetValue(MarginProperty, value);
        }

        public IList<IGestureRecognizer> GestureRecognizers => _gestureRecognizers;

        internal override IEnumerable<BindableObject> OtherBindingChildren()
        {
            foreach (IGestureRecognizer gesture in _gestureRecognizers)
            {
                if (gesture is BindableObject bindable)
                {
                    yield return bindable;
                }
            }
        }

        sealed class GestureCollection : Collection<IGestureRecognizer>
        {
            readonly View _owner;

            public GestureCollection(View owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, IGestureRecognizer item)
            {
                base.InsertItem(index, item ?? throw new ArgumentNullException(nameof(item)));
                if (item is Element element)
                {
                    element.Parent = _owner;
                }
            }

            protected override void SetItem(int index, IGestureRecognizer item)
            {
                Detach(this[index]);
                base.SetItem(index, item);
                if (item is Element element)
                {
                    element.Parent = _owner;
                }
            }

            protected override void RemoveItem(int index)
            {
                Detach(this[index]);
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (IGestureRecognizer item in this)
                {
                    Detach(item);
                }
                base.ClearItems();
            }

            void Detach(IGestureRecognizer item)
            {
                if (item is Element element && ReferenceEquals(element.Parent, _owner))
                {
                    element.Parent = null;
                }
            }
        }
    }
}
