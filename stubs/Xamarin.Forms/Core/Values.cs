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
        OneWayToSource,
        OneTime
    }

    [Flags]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1 << 0,
        Italic = 1 << 1
    }

    public enum NamedSize
    {
        Default = 0,
        Micro = 1,
        Small = 2,
        Medium = 3,
        Large = 4,
        Body = 5,
        Header = 6,
        Title = 7,
        Subtitle = 8,
        Caption = 9
    }

    public enum TextAlignment
    {
        Start,
        Center,
        End
    }

    public enum LineBreakMode
    {
        NoWrap,
        WordWrap,
        CharacterWrap,
        HeadTruncation,
        TailTruncation,
        MiddleTruncation
    }

    public enum StackOrientation
    {
        Vertical,
        Horizontal
    }

    public enum ScrollOrientation
    {
        Vertical,
        Horizontal,
        Both,
        Neither
    }

    public enum ScrollBarVisibility
    {
        Default,
        Always,
        Never
    }

    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto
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
        XProportional = 1 << 0,
        YProportional = 1 << 1,
        WidthProportional = 1 << 2,
        HeightProportional = 1 << 3,
        PositionProportional = 1 | 1 << 1,
        SizeProportional = 1 << 2 | 1 << 3,
        All = ~0
    }

    public enum Aspect
    {
        AspectFit,
        AspectFill,
        Fill
    }

    public enum ToolbarItemOrder
    {
        Default,
        Primary,
        Secondary
    }

    public enum MasterBehavior
    {
        Default = 0,
        SplitOnLandscape = 1,
        Split = 2,
        Popover = 3,
        SplitOnPortrait = 4
    }

    public enum TargetIdiom
    {
        Unsupported,
        Phone,
        Tablet,
        Desktop,
        TV,
        Watch
    }

    public enum SeparatorVisibility
    {
        Default = 0,
        None = 1
    }

    public enum WebNavigationEvent
    {
        Back = 1,
        Forward = 2,
        NewPage = 3,
        Refresh = 4
    }

    public enum WebNavigationResult
    {
        Success = 1,
        Cancel = 2,
        Timeout = 3,
        Failure = 4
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

        public Color(double r, double g, double b) : this(r, g, b, 1)
        {
        }

        public Color(double value) : this(value, value, value, 1)
        {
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

        public bool IsDefault => _isDefault;

        public static Color Default => new Color(true);

        public static Color Accent => FromHex("#3498DB");

        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color DarkGray = FromRgb(169, 169, 169);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color Silver = FromRgb(192, 192, 192);
        public static readonly Color WhiteSmoke = FromRgb(245, 245, 245);
        public static readonly Color Gainsboro = FromRgb(220, 220, 220);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color DarkRed = FromRgb(139, 0, 0);
        public static readonly Color IndianRed = FromRgb(205, 92, 92);
        public static readonly Color Green = FromRgb(0, 128, 0);
        public static readonly Color DarkGreen = FromRgb(0, 100, 0);
        public static readonly Color LightGreen = FromRgb(144, 238, 144);
        public static readonly Color Lime = FromRgb(0, 255, 0);
        public static readonly Color Blue = FromRgb(0, 0, 255);
        public static readonly Color DarkBlue = FromRgb(0, 0, 139);
        public static readonly Color LightBlue = FromRgb(173, 216, 230);
        public static readonly Color Navy = FromRgb(0, 0, 128);
        public static readonly Color Teal = FromRgb(0, 128, 128);
        public static readonly Color Aqua = FromRgb(0, 255, 255);
        public static readonly Color Yellow = FromRgb(255, 255, 0);
        public static readonly Color Orange = FromRgb(255, 165, 0);
        public static readonly Color Purple = FromRgb(128, 0, 128);
        public static readonly Color Pink = FromRgb(255, 192, 203);
        public static readonly Color Brown = FromRgb(165, 42, 42);
        public static readonly Color Maroon = FromRgb(128, 0, 0);
        public static readonly Color Olive = FromRgb(128, 128, 0);
        public static readonly Color Fuchsia = FromRgb(255, 0, 255);

        public static Color FromRgb(int r, int g, int b)
        {
            return FromRgba(r, g, b, 255);
        }

        public static Color FromRgb(double r, double g, double b)
        {
            return new Color(r, g, b, 1);
        }

        public static Color FromRgba(int r, int g, int b, int a)
        {
            return new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        }

        public static Color FromRgba(double r, double g, double b, double a)
        {
            return new Color(r, g, b, a);
        }

        // "#rgb", "#argb", "#rrggbb", "#aarrggbb" (the leading '#' is optional), as Xamarin.Forms reads them.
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
                case 4:
                    return FromRgba(Nibble(digits[1]) * 17, Nibble(digits[2]) * 17, Nibble(digits[3]) * 17, Nibble(digits[0]) * 17);
                case 6:
                    return FromRgb(Byte(digits, 0), Byte(digits, 2), Byte(digits, 4));
                case 8:
                    return FromRgba(Byte(digits, 2), Byte(digits, 4), Byte(digits, 6), Byte(digits, 0));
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

        public static bool operator ==(Color a, Color b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Color a, Color b)
        {
            return !a.Equals(b);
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

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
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

        public double HorizontalThickness => Left + Right;

        public double VerticalThickness => Top + Bottom;

        public static implicit operator Thickness(double uniformSize)
        {
            return new Thickness(uniformSize);
        }

        public static implicit operator Thickness(Size size)
        {
            return new Thickness(size.Width, size.Height);
        }

        public static bool operator ==(Thickness a, Thickness b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Thickness a, Thickness b)
        {
            return !a.Equals(b);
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

    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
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

        public Rectangle(Point loc, Size sz) : this(loc.X, loc.Y, sz.Width, sz.Height)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public static bool operator ==(Rectangle a, Rectangle b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Rectangle a, Rectangle b)
        {
            return !a.Equals(b);
        }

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
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);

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

        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;

        public bool IsAuto => GridUnitType == GridUnitType.Auto;

        public bool IsStar => GridUnitType == GridUnitType.Star;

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

        public static Keyboard Plain { get; } = new Keyboard("Plain");

        public static Keyboard Chat { get; } = new Keyboard("Chat");

        public static Keyboard Email { get; } = new Keyboard("Email");

        public static Keyboard Numeric { get; } = new Keyboard("Numeric");

        public static Keyboard Telephone { get; } = new Keyboard("Telephone");

        public static Keyboard Text { get; } = new Keyboard("Text");

        public static Keyboard Url { get; } = new Keyboard("Url");

        public override string ToString()
        {
            return _name;
        }
    }

    public class Easing
    {
        readonly Func<double, double> _easingFunc;

        public Easing(Func<double, double> easingFunc)
        {
            _easingFunc = easingFunc ?? throw new ArgumentNullException(nameof(easingFunc));
        }

        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI * 0.5));
        public static readonly Easing SinIn = new Easing(x => 1.0 - Math.Cos(x * Math.PI * 0.5));
        public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2.0 + 0.5);
        public static readonly Easing CubicIn = new Easing(x => x * x * x);
        public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1.0, 3.0) + 1.0);
        public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? Math.Pow(x * 2.0, 3.0) / 2.0 : (Math.Pow((x - 1) * 2.0, 3.0) + 2.0) / 2.0);
        public static readonly Easing BounceOut = new Easing(x => x);
        public static readonly Easing BounceIn = new Easing(x => x);
        public static readonly Easing SpringIn = new Easing(x => x * x * (2.70158 * x - 1.70158));
        public static readonly Easing SpringOut = new Easing(x => (x - 1) * (x - 1) * (2.70158 * (x - 1) + 1.70158) + 1);

        public double Ease(double v)
        {
            return _easingFunc(v);
        }

        public static implicit operator Easing(Func<double, double> func)
        {
            return new Easing(func);
        }
    }
}
