// Stands in for the type converters of the Xamarin.Forms XAML loader: attribute text to the property's type
// (bool, numbers, named font sizes, Color, Thickness, LayoutOptions, GridLength, Rectangle, enums and flags,
// Keyboard, Easing and other named static values, ImageSource).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    internal static class XamlValues
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        // elementType: the element the value is for (a named font size depends on it).
        public static object Convert(string text, Type type, Type elementType)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            string value = text.Trim();
            if (type == typeof(bool))
            {
                return bool.Parse(value);
            }
            if (type.GetTypeInfo().IsEnum)
            {
                return ParseEnum(value, type);
            }
            if (type == typeof(double))
            {
                if (double.TryParse(value, NumberStyles.Float, Invariant, out double number))
                {
                    return number;
                }
                if (Enum.TryParse(StripTypeName(value, nameof(NamedSize)), true, out NamedSize size))
                {
                    return Device.GetNamedSize(size, elementType ?? typeof(Label));
                }
                throw Fail(text, type);
            }
            if (type.GetTypeInfo().IsPrimitive)
            {
                return System.Convert.ChangeType(value, type, Invariant);
            }
            if (type == typeof(Color))
            {
                return ParseColor(value);
            }
            if (type == typeof(Thickness))
            {
                double[] parts = ParseNumbers(value, type);
                // Only one or four numbers make a Thickness here, so two numbers throw, whereas
                // the Xamarin.Forms converter reads two numbers as horizontal and vertical.
                switch (parts.Length)
                {
                    case 1:
                        return new Thickness(parts[0]);
                    case 4:
                        return new Thickness(parts[0], parts[1], parts[2], parts[3]);
                }
                throw Fail(text, type);
            }
            if (type == typeof(GridLength))
            {
                return ParseGridLength(value);
            }
            if (type == typeof(Rectangle))
            {
                double[] parts = ParseNumbers(value, type);
                if (parts.Length != 4)
                {
                    throw Fail(text, type);
                }
                return new Rectangle(parts[0], parts[1], parts[2], parts[3]);
            }
            // Every ImageSource is built from a file here, even for an http URL, which the
            // Xamarin.Forms converter turns into a URI image source instead.
            if (typeof(ImageSource).GetTypeInfo().IsAssignableFrom(type.GetTypeInfo()))
            {
                // The images are the app's files.
                return ImageSource.FromFile(value);
            }
            // LayoutOptions.CenterAndExpand, Keyboard.Numeric, Easing.SinOut, ...
            object named = FindStaticValue(StripTypeName(value, type.Name), type);
            if (named != null)
            {
                return named;
            }
            throw Fail(text, type);
        }

        // A built value that is not of the property's type (e.g. a string from a resource, a number of another type).
        public static object ConvertObject(object value, Type type, Type elementType)
        {
            if (value == null || type.GetTypeInfo().IsInstanceOfType(value))
            {
                return value;
            }
            if (value is string text)
            {
                return Convert(text, type, elementType);
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value is IConvertible && typeof(IConvertible).GetTypeInfo().IsAssignableFrom(target.GetTypeInfo()))
            {
                return System.Convert.ChangeType(value, target, Invariant);
            }
            throw new InvalidCastException($"Cannot assign a {value.GetType().FullName} to a {type.FullName}.");
        }

        private static object ParseEnum(string value, Type type)
        {
            string[] parts = value.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => StripTypeName(p.Trim(), type.Name))
                .ToArray();
            return Enum.Parse(type, string.Join(",", parts), true);
        }

        // "#RGB", "#RRGGBB", or a Color name.
        private static Color ParseColor(string value)
        {
            if (value.StartsWith("#", StringComparison.Ordinal))
            {
                string hex = value.Substring(1);
                if (hex.Length == 3)
                {
                    hex = string.Concat(hex.Select(c => new string(c, 2)));
                }
                // An eight-digit #AARRGGBB or four-digit #ARGB value throws here, though
                // Xamarin.Forms accepts both and reads the extra digits as the alpha channel.
                if (hex.Length != 6 || !hex.All(Uri.IsHexDigit))
                {
                    throw Fail(value, typeof(Color));
                }
                return Color.FromHex("#" + hex);
            }
            object named = FindStaticValue(StripTypeName(value, nameof(Color)), typeof(Color));
            if (named == null)
            {
                throw Fail(value, typeof(Color));
            }
            return (Color)named;
        }

        // "*", "2*", "35"
        private static GridLength ParseGridLength(string value)
        {
            if (value.EndsWith("*", StringComparison.Ordinal))
            {
                string factor = value.Substring(0, value.Length - 1).Trim();
                return new GridLength(factor.Length == 0 ? 1 : double.Parse(factor, NumberStyles.Float, Invariant), GridUnitType.Star);
            }
            // "Auto" reaches this line and throws, as double.Parse cannot read it, whereas the
            // Xamarin.Forms converter turns it into GridLength.Auto.
            return new GridLength(double.Parse(value, NumberStyles.Float, Invariant), GridUnitType.Absolute);
        }

        private static double[] ParseNumbers(string value, Type type)
        {
            string[] parts = value.Split(',');
            var numbers = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, Invariant, out numbers[i]))
                {
                    throw Fail(value, type);
                }
            }
            return numbers;
        }

        private static string StripTypeName(string value, string typeName)
        {
            string prefix = typeName + ".";
            return value.StartsWith(prefix, StringComparison.Ordinal) ? value.Substring(prefix.Length) : value;
        }

        // A public static field or property of the type, of the type, with that name (case-insensitive).
        private static object FindStaticValue(string name, Type type)
        {
            for (Type t = type; t != null; t = t.GetTypeInfo().BaseType)
            {
                foreach (FieldInfo field in t.GetTypeInfo().DeclaredFields)
                {
                    if (field.IsStatic && field.IsPublic && string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase)
                        && type.GetTypeInfo().IsAssignableFrom(field.FieldType.GetTypeInfo()))
                    {
                        return field.GetValue(null);
                    }
                }
                foreach (PropertyInfo property in t.GetTypeInfo().DeclaredProperties)
                {
                    MethodInfo getter = property.GetMethod;
                    if (getter != null && getter.IsStatic && getter.IsPublic && property.GetIndexParameters().Length == 0
                        && string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase)
                        && type.GetTypeInfo().IsAssignableFrom(property.PropertyType.GetTypeInfo()))
                    {
                        return property.GetValue(null);
                    }
                }
            }
            return null;
        }

        private static FormatException Fail(string text, Type type)
        {
            return new FormatException($"Cannot convert \"{text}\" into {type.FullName}.");
        }
    }
}
