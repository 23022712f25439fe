// Stand-in for Xamarin.Forms: Binding with dotted paths, Source, modes and StringFormat; the
// expression listens along the path through INotifyPropertyChanged and writes back for TwoWay bindings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        internal BindingBase()
        {
        }

        public BindingMode Mode { get; set; }

        public string StringFormat { get; set; }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, whose Binding also has Converter and ConverterParameter, this Binding
    /// has neither. So no IValueConverter is ever applied by it, and values reach the target only
    /// through StringFormat and TypeConversion.
    /// </summary>
    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, object source = null)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("path can not be an empty string", nameof(path));
            }
            Path = path;
            Mode = mode;
            Source = source;
        }

        public string Path { get; set; } = SelfPath;

        public object Source { get; set; }

        // Reads the path from an object once, without listening (Picker.ItemDisplayBinding).
        internal object Evaluate(object source)
        {
            object value = source;
            foreach (string part in BindingExpression.SplitPath(Path))
            {
                if (value == null || !BindingExpression.TryGetMember(value, part, out value))
                {
                    return null;
                }
            }
            if (StringFormat != null && value != null)
            {
                value = string.Format(StringFormat, value);
            }
            return value;
        }
    }

    // One binding applied to one target property.
    internal sealed class BindingExpression
    {
        readonly BindableObject _target;
        readonly BindableProperty _property;
        readonly BindingBase _binding;
        readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _listeners =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        object _context;
        bool _applied;
        bool _pushingToTarget;
        bool _pushingToSource;

        public BindingExpression(BindableObject target, BindableProperty property, BindingBase binding)
        {
            _target = target;
            _property = property;
            _binding = binding;
        }

        public BindingMode RealizedMode => _binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : _binding.Mode;

        Binding Binding => _binding as Binding;

        public void Apply(object context)
        {
            Binding binding = Binding;
            if (binding == null)
            {
                return;
            }
            if (binding.Source != null && _applied)
            {
                return;
            }
            object source = binding.Source ?? context;
            if (source == null && !_applied)
            {
                return;
            }
            _context = source;
            _applied = true;
            Refresh(RealizedMode == BindingMode.OneWayToSource);
        }

        public void Unapply()
        {
            Unsubscribe();
            _applied = false;
            _context = null;
        }

        // The target's value changed from outside the binding (typing, code, a style).
        public void OnTargetChanged()
        {
            BindingMode mode = RealizedMode;
            if (!_applied || _pushingToTarget || (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource))
            {
                return;
            }
            PushToSource();
        }

        void Refresh(bool toSource)
        {
            Unsubscribe();
            List<string> parts = SplitPath(Binding.Path);
            object current = _context;
            bool resolved = current != null;
            for (int i = 0; i < parts.Count && resolved; i++)
            {
                // Every binding subscribes here, whatever its mode. In Xamarin.Forms, a OneTime
                // binding does not follow later source property changes.
                Listen(current, parts[i]);
                if (!TryGetMember(current, parts[i], out object next))
                {
                    resolved = false;
                    break;
                }
                current = next;
                if (current == null && i < parts.Count - 1)
                {
                    resolved = false;
                }
            }
            if (toSource)
            {
                PushToSource();
                return;
            }
            BindingMode mode = RealizedMode;
            if (mode == BindingMode.OneWayToSource)
            {
                return;
            }
            object value = resolved ? ToTarget(current) : DefaultOf(_property);
            if (!TypeConversion.TryConvert(value, _property.ReturnType, out object converted))
            {
                return;
            }
            _pushingToTarget = true;
            try
            {
                _target.SetValueFromBinding(_property, converted);
            }
            catch (ArgumentException e)
            {
                DeviceHost.ReportError(e);
            }
            finally
            {
                _pushingToTarget = false;
            }
        }

        object ToTarget(object value)
        {
            Binding binding = Binding;
            if (binding.StringFormat != null && value != null)
            {
                value = string.Format(binding.StringFormat, value);
            }
            return value;
        }

        void PushToSource()
        {
            if (_pushingToSource || _context == null)
            {
                return;
            }
            List<string> parts = SplitPath(Binding.Path);
            if (parts.Count == 0)
            {
                return;
            }
            object owner = _context;
            for (int i = 0; i < parts.Count - 1; i++)
            {
                if (owner == null || !TryGetMember(owner, parts[i], out owner))
                {
                    return;
                }
            }
            if (owner == null)
            {
                return;
            }
            PropertyInfo member = FindProperty(owner.GetType(), parts[parts.Count - 1]);
            if (member == null || !member.CanWrite || member.GetIndexParameters().Length > 0)
            {
                return;
            }
            object value = _target.GetValue(_property);
            if (!TypeConversion.TryConvert(value, member.PropertyType, out object converted))
            {
                return;
            }
            _pushingToSource = true;
            try
            {
                member.SetValue(owner, converted);
            }
            finally
            {
                _pushingToSource = false;
            }
        }

        void Listen(object source, string part)
        {
            if (!(source is INotifyPropertyChanged notifier))
            {
                return;
            }
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != part)
                {
                    return;
                }
                if (DeviceHost.IsInvokeRequired)
                {
                    DeviceHost.BeginInvoke(OnSourceChanged);
                }
                else
                {
                    OnSourceChanged();
                }
            };
            notifier.PropertyChanged += handler;
            _listeners.Add((notifier, handler));
        }

        void OnSourceChanged()
        {
            if (!_applied || _pushingToSource)
            {
                return;
            }
            Refresh(false);
        }

        void Unsubscribe()
        {
            foreach ((INotifyPropertyChanged source, PropertyChangedEventHandler handler) in _listeners)
            {
                source.PropertyChanged -= handler;
            }
            _listeners.Clear();
        }

        static object DefaultOf(BindableProperty property)
        {
            return property.DefaultValue;
        }

        /// <summary>
        /// Paths are split only on dots. A segment such as Items[0], which Xamarin.Forms resolves
        /// as an indexer, stays a plain member name here. FindProperty finds no property of that
        /// name and skips indexed ones, so such a path resolves to nothing.
        /// </summary>
        internal static List<string> SplitPath(string path)
        {
            var parts = new List<string>();
            if (string.IsNullOrWhiteSpace(path))
            {
                return parts;
            }
            foreach (string raw in path.Split('.'))
            {
                string part = raw.Trim();
                if (part.Length > 0)
                {
                    parts.Add(part);
                }
            }
            return parts;
        }

        internal static bool TryGetMember(object source, string name, out object value)
        {
            value = null;
            if (source == null)
            {
                return false;
            }
            PropertyInfo property = FindProperty(source.GetType(), name);
            if (property == null || !property.CanRead)
            {
                return false;
            }
            value = property.GetValue(source);
            return true;
        }

        // The most derived public instance property of that name (a "new" property hides its base).
        static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            return null;
        }
    }
}
