// Stands in for the markup extension surface of the Xamarin.Forms XAML loader (Xamarin.Forms.Xaml):
// IMarkupExtension, StaticResourceExtension ({StaticResource key} and <StaticResource Key="key" />) and
// XamlParseException, which every loading error is reported as (with the x:Class and the line in the .xaml).
using System;
using System.Xml;

namespace Xamarin.Forms.Xaml
{
    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    [ContentProperty(nameof(Key))]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        // From XAML, looks up the key through the XAML ancestors' resources, then the application's;
        // from code (no XAML context), in the application's resources only.
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Key == null)
            {
                throw new XamlParseException("A key is required in {StaticResource}.", null);
            }
            if (serviceProvider is XamlServiceProvider xaml)
            {
                return xaml.FindResource(Key);
            }
            ResourceDictionary resources = Application.Current?.Resources;
            if (resources != null && resources.TryGetValue(Key, out object value))
            {
                return value;
            }
            throw new XamlParseException($"StaticResource not found for key {Key}.", null);
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null)
            : base(FormatMessage(message, xmlInfo), innerException)
        {
        }

        private static string FormatMessage(string message, IXmlLineInfo xmlInfo)
        {
            if (xmlInfo == null || !xmlInfo.HasLineInfo())
            {
                return message;
            }
            return $"Position {xmlInfo.LineNumber}:{xmlInfo.LinePosition}. {message}";
        }
    }
}
