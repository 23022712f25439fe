// Stands in for the Xamarin.Forms XAML loader (Xamarin.Forms.Xaml.Extensions.LoadFromXaml): finds the .xaml
// embedded in the calling type's assembly whose x:Class is that type, and builds its tree into the existing root.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Resolves a calling type to its XAML by scanning each assembly's .xaml resources once,
    /// keeping the first resource per x:Class and skipping any whose root cannot be read, then
    /// caches the parsed tree per type so later loads only rerun XamlBuilder.Load on it; a type
    /// with no match throws XamlParseException.
    /// </summary>
    public static class Extensions
    {
        // x:Class -> manifest resource name, per assembly.
        private static readonly ConcurrentDictionary<Assembly, Dictionary<string, string>> ClassesByAssembly =
            new ConcurrentDictionary<Assembly, Dictionary<string, string>>();

        // Parsed documents, per calling type (read-only once parsed; every load builds new objects from them).
        private static readonly ConcurrentDictionary<Type, XElement> Documents = new ConcurrentDictionary<Type, XElement>();

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            if (callingType == null)
            {
                throw new ArgumentNullException(nameof(callingType));
            }
            XElement root = Documents.GetOrAdd(callingType, FindXaml);
            XamlBuilder.Load(view, root, callingType);
            return view;
        }

        private static XElement FindXaml(Type callingType)
        {
            Assembly assembly = callingType.GetTypeInfo().Assembly;
            Dictionary<string, string> classes = ClassesByAssembly.GetOrAdd(assembly, ReadClasses);
            if (!classes.TryGetValue(callingType.FullName, out string resource))
            {
                throw new XamlParseException(
                    $"No embedded .xaml with x:Class=\"{callingType.FullName}\" in assembly {assembly.GetName().Name}.", null);
            }
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                XDocument document = XDocument.Load(stream, LoadOptions.SetLineInfo);
                return document.Root;
            }
        }

        private static Dictionary<string, string> ReadClasses(Assembly assembly)
        {
            var classes = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string name in assembly.GetManifestResourceNames())
            {
                if (!name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                using (Stream stream = assembly.GetManifestResourceStream(name))
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    try
                    {
                        reader.MoveToContent();
                    }
                    catch (XmlException)
                    {
                        continue;
                    }
                    string className = reader.GetAttribute("Class", XamlNames.X);
                    if (className != null && !classes.ContainsKey(className))
                    {
                        classes.Add(className, name);
                    }
                }
            }
            return classes;
        }
    }
}
