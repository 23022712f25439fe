// Stand-in for Xamarin.Forms: the value types and enums the app and its XAML use (colours, thickness,
// layout options, grid lengths, rectangles, keyboards, easings). Looks are stored, never drawn.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource
    }

    [Flags]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1 << 0
    }

    public enum NamedSize
    {
        Default = 0,
        Small = 2,
        Medium = 3
    }

    public enum TextAlignment
    {
        Start,
        Center
    }

    public enum LineBreakMode
    {
        /// <summary>
        /// Xamarin.Forms declares NoWrap before WordWrap, so WordWrap is 1 there but 0 here, and a
        /// raw number cast to this enum means a different mode than in Xamarin.Forms.
        /// </summary>
        WordWrap
    }

    public enum StackOrientation
    {
        Vertical,
        Horizontal
    }

    public enum ScrollBarVisibility
    {
        Default,
        /// <summary>
        /// Xamarin.Forms has Always between these two, so Never is 2 there but 1 here.
        /// </summary>
        Never
    }

    public enum GridUnitType
    {
        Absolute,
        Star
    }

    public enum LayoutAlignment
    {
        Start = 0,
        Center = 1,
        End = 2,
        Fill = 3
    }

    [Flags]
    public enum AbsoluteLayoutFlags
    {
        None = 0,
        PositionProportional = 1 | 1 << 1,
        All = ~0
    }

    public enum ToolbarItemOrder
    {
        Default,
        /// <summary>
        /// Xamarin.Forms orders these Default, Primary, Secondary, so Secondary is 2 there but 1
        /// here.
        /// </summary>
        Secondary
    }

    public enum MasterBehavior
    {
        Default = 0,
        Popover = 3,
        SplitOnPortrait = 4
    }

    public enum TargetIdiom
    {
        /// <summary>
        /// Xamarin.Forms starts with Unsupported and also has Desktop, TV and Watch, so Phone is 1
        /// and Tablet 2 there, against 0 and 1 here; an uninitialised TargetIdiom is therefore
        /// Phone in this stub.
        /// </summary>
        Phone,
        Tablet
    }

    public struct Color
    {
        readonly bool _isDefault;

        public Color(double r, double g, double b, double a)
        {
            R = Clamp(r);
            G = Clamp(g);
            B = Clamp(b);
            A = Clamp(a);
            _isDefault = false;
        }

        Color(bool isDefault)
        {
            R = G = B = A = -1;
            _isDefault = isDefault;
        }

        public double R { get; }

        public double G { get; }

        public double B { get; }

        public double A { get; }

        public static Color Default => new Color(true);

        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color DarkGray = FromRgb(169, 169, 169);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color IndianRed = FromRgb(205, 92, 92);
        public static readonly Color DarkGreen = FromRgb(0, 100, 0);

        public static Color FromRgb(int r, int g, int b)
        {
            return FromRgba(r, g, b, 255);
        }

        public static Color FromRgba(int r, int g, int b, int a)
        {
            return new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        }

        // "#rgb", "#rrggbb" (the leading '#' is optional), as Xamarin.Forms reads them.
        public static Color FromHex(string hex)
        {
            if (hex == null || hex.Length < 3)
            {
                return Default;
            }
            int start = hex[0] == '#' ? 1 : 0;
            string digits = hex.Substring(start);
            switch (digits.Length)
            {
                case 3:
                    return FromRgb(Nibble(digits[0]) * 17, Nibble(digits[1]) * 17, Nibble(digits[2]) * 17);
                case 6:
                    return FromRgb(Byte(digits, 0), Byte(digits, 2), Byte(digits, 4));
                // The four- and eight-digit forms (#argb, #aarrggbb), which Xamarin.Forms reads
                // with alpha, give Default here.
                default:
                    return Default;
            }
        }

        // Hex or a named colour ("White", "DarkGray"); used when a binding or the XAML gives a string.
        internal static bool TryParse(string text, out Color color)
        {
            color = Default;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            text = text.Trim();
            if (text[0] == '#')
            {
                color = FromHex(text);
                return true;
            }
            var field = typeof(Color).GetField(text, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
            if (field != null && field.FieldType == typeof(Color))
            {
                color = (Color)field.GetValue(null);
                return true;
            }
            var property = typeof(Color).GetProperty(text, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
            if (property != null && property.PropertyType == typeof(Color))
            {
                color = (Color)property.GetValue(null);
                return true;
            }
            return false;
        }

        public static implicit operator Color(System.Drawing.Color color)
        {
            return FromRgba(color.R, color.G, color.B, color.A);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Color other))
            {
                return false;
            }
            if (_isDefault || other._isDefault)
            {
                return _isDefault == other._isDefault;
            }
            return R == other.R && G == other.G && B == other.B && A == other.A;
        }

        public override int GetHashCode()
        {
            return (R, G, B, A, _isDefault).GetHashCode();
        }

        public override string ToString()
        {
            if (_isDefault)
            {
                return "Default";
            }
            return string.Format(CultureInfo.InvariantCulture, "[Color: A={0}, R={1}, G={2}, B={3}]", A, R, G, B);
        }

        static double Clamp(double value)
        {
            return value < 0 ? 0 : value > 1 ? 1 : value;
        }

        static int Nibble(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return c - '0';
            }
            c = char.ToLowerInvariant(c);
            return c >= 'a' && c <= 'f' ? c - 'a' + 10 : 0;
        }

        static int Byte(string digits, int index)
        {
            return Nibble(digits[index]) * 16 + Nibble(digits[index + 1]);
        }
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        public static implicit operator Thickness(double uniformSize)
        {
            return new Thickness(uniformSize);
        }

        public override bool Equals(object obj)
        {
            return obj is Thickness t && t.Left == Left && t.Top == Top && t.Right == Right && t.Bottom == Bottom;
        }

        public override int GetHashCode()
        {
            return (Left, Top, Right, Bottom).GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
        }
    }

    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public override bool Equals(object obj)
        {
            return obj is Rectangle r && r.X == X && r.Y == Y && r.Width == Width && r.Height == Height;
        }

        public override int GetHashCode()
        {
            return (X, Y, Width, Height).GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{X={0} Y={1} Width={2} Height={3}}}", X, Y, Width, Height);
        }
    }

    public struct LayoutOptions
    {
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; set; }

        public bool Expands { get; set; }

        public override string ToString()
        {
            return Alignment + (Expands ? "AndExpand" : "");
        }
    }

    public struct GridLength
    {
        public static GridLength Star => new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            if (value < 0 || double.IsNaN(value))
            {
                throw new ArgumentException("value is less than 0 or is not a number", nameof(value));
            }
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }

        public GridUnitType GridUnitType { get; }

        public static implicit operator GridLength(double absoluteValue)
        {
            return new GridLength(absoluteValue);
        }

        public override bool Equals(object obj)
        {
            return obj is GridLength g && g.Value == Value && g.GridUnitType == GridUnitType;
        }

        public override int GetHashCode()
        {
            return (Value, GridUnitType).GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", Value, GridUnitType);
        }
    }

    public class Keyboard
    {
        readonly string _name;

        Keyboard(string name)
        {
            _name = name;
        }

        public static Keyboard Default { get; } = new Keyboard("Default");

        public static Keyboard Email { get; } = new Keyboard("Email");

        public static Keyboard Numeric { get; } = new Keyboard("Numeric");

        public static Keyboard Telephone { get; } = new Keyboard("Telephone");

        public override string ToString()
        {
            return _name;
        }
    }

    // Nothing is animated: an easing is only passed along and stored.
    public class Easing
    {
        /// <summary>
        /// Xamarin.Forms' Easing wraps a curve, with a constructor taking a function and an
        /// Ease(double) method; this stub has neither, so no easing can be evaluated.
        /// </summary>
        Easing()
        {
        }

        public static readonly Easing SinOut = new Easing();
        public static readonly Easing SinIn = new Easing();
        public static readonly Easing CubicInOut = new Easing();
    }
}
