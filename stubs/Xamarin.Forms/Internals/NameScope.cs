// Stand-in for Xamarin.Forms.Internals name scopes: the XAML loader registers x:Name there and
// FindByName<T>(element, name) looks in the nearest scope up the tree.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);

        void RegisterName(string name, object scopedElement);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope),
            default(INameScope));

        readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        public static INameScope GetNameScope(BindableObject bindable)
        {
            return (INameScope)bindable.GetValue(NameScopeProperty);
        }

        public static void SetNameScope(BindableObject bindable, INameScope value)
        {
            bindable.SetValue(NameScopeProperty, value);
        }

        public object FindByName(string name)
        {
            return _names.TryGetValue(name, out object element) ? element : null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (name == "")
            {
                throw new ArgumentException("name was provided as empty string.", nameof(name));
            }
            if (_names.ContainsKey(name))
            {
                throw new ArgumentException("An element with the same key already exists in NameScope", nameof(name));
            }
            _names[name] = scopedElement;
        }
    }
}

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            return (T)element.FindByName(name);
        }
    }
}
