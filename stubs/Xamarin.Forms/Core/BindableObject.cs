// Stand-in for Xamarin.Forms: BindableProperty and BindableObject, the property store with change
// notification, styles' lower precedence, bindings and the inherited BindingContext.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);

        public delegate object CoerceValueDelegate(BindableObject bindable, object value);

        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
            CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator, bool isReadOnly)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }
            PropertyName = propertyName;
            ReturnType = returnType ?? throw new ArgumentNullException(nameof(returnType));
            DeclaringType = declaringType ?? throw new ArgumentNullException(nameof(declaringType));
            // A non-null default that is not of the return type is stored as given in this stub,
            // whereas Xamarin.Forms rejects a default that does not match the return type with an
            // ArgumentException.
            if (defaultValue == null && returnType.IsValueType)
            {
                defaultValue = Activator.CreateInstance(returnType);
            }
            DefaultValue = defaultValue;
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
            ValidateValue = validateValue;
            PropertyChanged = propertyChanged;
            PropertyChanging = propertyChanging;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
            IsReadOnly = isReadOnly;
        }

        public string PropertyName { get; }

        public Type ReturnType { get; }

        public Type DeclaringType { get; }

        public object DefaultValue { get; }

        public BindingMode DefaultBindingMode { get; }

        public bool IsReadOnly { get; }

        internal ValidateValueDelegate ValidateValue { get; }

        internal BindingPropertyChangedDelegate PropertyChanged { get; }

        internal BindingPropertyChangingDelegate PropertyChanging { get; }

        internal CoerceValueDelegate CoerceValue { get; }

        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false);
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false);
        }

        public static BindablePropertyKey CreateReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindablePropertyKey(new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode,
                validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true));
        }

        public override string ToString()
        {
            return DeclaringType.Name + "." + PropertyName;
        }
    }

    public sealed class BindablePropertyKey
    {
        internal BindablePropertyKey(BindableProperty property)
        {
            BindableProperty = property;
        }

        public BindableProperty BindableProperty { get; }
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object),
            typeof(BindableObject), null, BindingMode.OneWay, propertyChanged: OnBindingContextPropertyChanged);

        enum SetKind
        {
            Manual,
            Style,
            Binding
        }

        sealed class Slot
        {
            public object Value;
            public bool IsDefault = true;
            public bool IsManual;
            public bool FromStyle;
            public BindingExpression Binding;
        }

        readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();
        object _inheritedContext;
        object _parentContext;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => _inheritedContext ?? GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            return GetSlot(property).Value;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            if (property.IsReadOnly)
            {
                throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            }
            SetValueCore(property, value, SetKind.Manual);
        }

        public void SetValue(BindablePropertyKey propertyKey, object value)
        {
            if (propertyKey == null)
            {
                throw new ArgumentNullException(nameof(propertyKey));
            }
            SetValueCore(propertyKey.BindableProperty, value, SetKind.Manual);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null)
            {
                throw new ArgumentNullException(nameof(targetProperty));
            }
            if (binding == null)
            {
                throw new ArgumentNullException(nameof(binding));
            }
            Slot slot = GetSlot(targetProperty);
            slot.Binding?.Unapply();
            slot.Binding = new BindingExpression(this, targetProperty, binding);
            object context = ReferenceEquals(targetProperty, BindingContextProperty) ? _parentContext : BindingContext;
            slot.Binding.Apply(context);
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            bindable._slots.TryGetValue(BindingContextProperty, out Slot slot);
            if (slot != null && slot.IsManual)
            {
                return;
            }
            bindable._parentContext = value;
            if (slot != null && slot.Binding != null)
            {
                bindable._inheritedContext = null;
                slot.Binding.Apply(value);
                return;
            }
            if (ReferenceEquals(bindable._inheritedContext, value))
            {
                return;
            }
            bindable._inheritedContext = value;
            bindable.ApplyBindings();
            bindable.OnPropertyChanged(nameof(BindingContext));
            bindable.OnBindingContextChanged();
        }

        protected void ApplyBindings()
        {
            object context = BindingContext;
            foreach (KeyValuePair<BindableProperty, Slot> pair in _slots.ToList())
            {
                if (pair.Value.Binding != null && !ReferenceEquals(pair.Key, BindingContextProperty))
                {
                    pair.Value.Binding.Apply(context);
                }
            }
        }

        /// <summary>
        /// Empty in this stub, while Xamarin.Forms raises the BindingContextChanged event from
        /// here; only overrides run when the context changes.
        /// </summary>
        protected virtual void OnBindingContextChanged()
        {
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // Styles: a setter applies only where the value is still the default or came from a style.
        internal void SetValueFromStyle(BindableProperty property, object value)
        {
            Slot slot = GetSlot(property);
            if (slot.IsManual || slot.Binding != null || !(slot.IsDefault || slot.FromStyle))
            {
                return;
            }
            SetValueCore(property, value, SetKind.Style);
        }

        internal void ClearValueFromStyle(BindableProperty property)
        {
            if (_slots.TryGetValue(property, out Slot slot) && slot.FromStyle)
            {
                ResetToDefault(property);
            }
        }

        // A binding pushing a source value into this object.
        internal void SetValueFromBinding(BindableProperty property, object value)
        {
            SetValueCore(property, value, SetKind.Binding);
        }

        Slot GetSlot(BindableProperty property)
        {
            if (!_slots.TryGetValue(property, out Slot slot))
            {
                slot = new Slot
                {
                    Value = property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue
                };
                _slots[property] = slot;
            }
            return slot;
        }

        void SetValueCore(BindableProperty property, object value, SetKind kind)
        {
            if (!TypeConversion.TryConvert(value, property.ReturnType, out object converted))
            {
                Debug.WriteLine($"SetValue: can not convert {value} to type '{property.ReturnType}' for {property}");
                return;
            }
            value = converted;
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
            {
                throw new ArgumentException("Value was an invalid value for " + property.PropertyName, nameof(value));
            }
            if (property.CoerceValue != null)
            {
                value = property.CoerceValue(this, value);
            }
            Slot slot = GetSlot(property);
            if (kind == SetKind.Manual)
            {
                slot.IsManual = true;
                slot.FromStyle = false;
                if (slot.Binding != null && slot.Binding.RealizedMode == BindingMode.OneWay)
                {
                    slot.Binding.Unapply();
                    slot.Binding = null;
                }
            }
            else if (kind == SetKind.Style)
            {
                slot.FromStyle = true;
            }
            else
            {
                slot.IsManual = false;
            }
            object original = slot.Value;
            bool same = ReferenceEquals(property, BindingContextProperty) ? ReferenceEquals(value, original) : Equals(value, original);
            slot.IsDefault = false;
            if (same)
            {
                return;
            }
            property.PropertyChanging?.Invoke(this, original, value);
            slot.Value = value;
            if (kind != SetKind.Binding)
            {
                slot.Binding?.OnTargetChanged();
            }
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, original, value);
        }

        void ResetToDefault(BindableProperty property)
        {
            if (!_slots.TryGetValue(property, out Slot slot))
            {
                return;
            }
            object original = slot.Value;
            object value = property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue;
            slot.IsManual = false;
            slot.FromStyle = false;
            slot.IsDefault = true;
            if (Equals(original, value))
            {
                return;
            }
            property.PropertyChanging?.Invoke(this, original, value);
            slot.Value = value;
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, original, value);
        }

        static void OnBindingContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            bindable._inheritedContext = null;
            bindable.ApplyBindings();
            bindable.OnBindingContextChanged();
        }
    }

    public static class BindableObjectExtensions
    {
        /// <summary>
        /// Xamarin.Forms' overload also takes a value converter and a string format; this one takes
        /// only the path and the mode.
        /// </summary>
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }
            self.SetBinding(targetProperty, new Binding(path, mode));
        }
    }

    // Value conversion shared by SetValue and bindings: assignable, numeric and string parsing (invariant
    // culture, as Xamarin.Forms does), enums, implicit operators of either type, colours from text.
    internal static class TypeConversion
    {
        static readonly Type[] DecimalTypes = { typeof(float), typeof(decimal), typeof(double) };

        public static bool TryConvert(object value, Type type, out object result)
        {
            result = value;
            if (value == null)
            {
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            }
            if (type.IsInstanceOfType(value))
            {
                return true;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return true;
            }
            MethodInfo op = FindImplicit(value.GetType(), target);
            if (op != null)
            {
                result = op.Invoke(null, new[] { value });
                return true;
            }
            if (target == typeof(string))
            {
                result = value is IConvertible convertible ? convertible.ToString(CultureInfo.InvariantCulture) : value.ToString();
                return true;
            }
            if (target.IsEnum)
            {
                if (value is string name)
                {
                    try
                    {
                        result = Enum.Parse(target, name.Trim(), true);
                        return true;
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                }
                if (value is IConvertible)
                {
                    result = Enum.ToObject(target, value);
                    return true;
                }
                return false;
            }
            if (target == typeof(Color) && value is string colourText)
            {
                if (Color.TryParse(colourText, out Color colour))
                {
                    result = colour;
                    return true;
                }
                return false;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                string text = value as string;
                if (text != null && DecimalTypes.Contains(target) && (text.EndsWith(".", StringComparison.Ordinal) || text == "-0"))
                {
                    return false;
                }
                try
                {
                    result = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
                {
                    result = value;
                    return false;
                }
            }
            return false;
        }

        static MethodInfo FindImplicit(Type from, Type to)
        {
            foreach (Type owner in new[] { to, from })
            {
                for (Type t = owner; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo method in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (method.Name != "op_Implicit" || method.ReturnType != to)
                        {
                            continue;
                        }
                        ParameterInfo[] parameters = method.GetParameters();
                        if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(from))
                        {
                            return method;
                        }
                    }
                }
            }
            return null;
        }
    }
}
