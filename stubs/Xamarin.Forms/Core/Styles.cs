// Stand-in for Xamarin.Forms: Style/Setter (applied when assigned, BasedOn first, local values win),
// ResourceDictionary, and the idiom picker OnIdiom<T> (XAML's OnIdiom and OnPlatform are evaluated by the loader).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }

        public Style BasedOn { get; set; }

        public IList<Setter> Setters { get; } = new List<Setter>();

        // The setters of the BasedOn chain first, so this style's own setters win.
        internal IEnumerable<Setter> AllSetters()
        {
            var chain = new List<Style>();
            for (Style style = this; style != null && !chain.Contains(style); style = style.BasedOn)
            {
                chain.Insert(0, style);
            }
            return chain.SelectMany(style => style.Setters);
        }

        internal void Apply(BindableObject target)
        {
            foreach (Setter setter in AllSetters())
            {
                if (setter.Property != null)
                {
                    target.SetValueFromStyle(setter.Property, setter.Value);
                }
            }
        }

        internal void Unapply(BindableObject target)
        {
            foreach (Setter setter in AllSetters())
            {
                if (setter.Property != null)
                {
                    target.ClearValueFromStyle(setter.Property);
                }
            }
        }
    }

    [ContentProperty("Value")]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }

        public object Value { get; set; }
    }

    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();

        /// <summary>
        /// Only this dictionary is searched; Xamarin.Forms' ResourceDictionary also looks through
        /// its MergedDictionaries, which this stub does not have.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (TryGetValue(index, out object value))
                {
                    return value;
                }
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set => _inner[index] = value;
        }

        public int Count => _inner.Count;

        public ICollection<string> Keys => _inner.Keys;

        public ICollection<object> Values => _inner.Values;

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;

        public void Add(string key, object value)
        {
            if (_inner.ContainsKey(key))
            {
                throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
            }
            _inner.Add(key, value);
        }

        // A style without a key: stored under its target type's full name, as Xamarin.Forms keys implicit styles.
        public void Add(Style style)
        {
            _inner[style.TargetType.FullName] = style;
        }

        public bool ContainsKey(string key)
        {
            return _inner.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return _inner.Remove(key);
        }

        public bool TryGetValue(string key, out object value)
        {
            return _inner.TryGetValue(key, out value);
        }

        public void Clear()
        {
            _inner.Clear();
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)_inner).Remove(item);
        }
    }

    // Picks the value for the device's idiom (MIROVIO_IDIOM); converts implicitly to T.
    public sealed class OnIdiom<T>
    {
        public T Phone { get; set; }

        public T Tablet { get; set; }

        public static implicit operator T(OnIdiom<T> onIdiom)
        {
            // Every idiom but Tablet gets Phone; Xamarin.Forms' OnIdiom also has Desktop, TV and
            // Watch values, which this stub lacks.
            return Device.Idiom == TargetIdiom.Tablet ? onIdiom.Tablet : onIdiom.Phone;
        }
    }
}
