// Stands in for the type resolution of the Xamarin.Forms XAML loader: the Xamarin.Forms namespace maps to the
// Xamarin.Forms (and Xamarin.Forms.Xaml) types, x: to the XAML primitives, and clr-namespace:NS[;assembly=A] to
// NS.Name in any loaded assembly: the assembly name is ignored, since the stand-ins are named differently.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    internal static class XamlNames
    {
        public const string Forms = "http://xamarin.com/schemas/2014/forms";
        public const string X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static bool IsX(XNamespace ns)
        {
            return ns.NamespaceName == X;
        }

        public static bool IsForms(XNamespace ns)
        {
            return ns.NamespaceName == Forms;
        }
    }

    internal static class XamlTypes
    {
        /// <summary>
        /// Only x:Double and x:String resolve in this stub and any other x: name gives null,
        /// whereas Xamarin.Forms also accepts x:Int32, x:Boolean, x:Object and the other XAML 2009
        /// primitives.
        /// </summary>
        private static readonly Dictionary<string, Type> Primitives = new Dictionary<string, Type>
        {
            { "Double", typeof(double) },
            { "String", typeof(string) }
        };

        private static readonly ConcurrentDictionary<string, Type> Cache = new ConcurrentDictionary<string, Type>();

        private static readonly ConcurrentDictionary<Assembly, bool> ReferencesLoaded = new ConcurrentDictionary<Assembly, bool>();

        // The CLR type for an XML name, or null.
        public static Type Find(XNamespace ns, string name, Assembly callingAssembly)
        {
            string namespaceName = ns.NamespaceName;
            if (XamlNames.IsX(ns))
            {
                return Primitives.TryGetValue(name, out Type primitive) ? primitive : null;
            }
            Type type = null;
            if (XamlNames.IsForms(ns))
            {
                type = FindClr("Xamarin.Forms." + name, callingAssembly)
                    ?? FindClr("Xamarin.Forms.Xaml." + name, callingAssembly);
            }
            else if (namespaceName.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string clrNamespace = namespaceName.Substring("clr-namespace:".Length);
                int semicolon = clrNamespace.IndexOf(';');
                if (semicolon >= 0)
                {
                    clrNamespace = clrNamespace.Substring(0, semicolon);
                }
                type = FindClr(clrNamespace.Trim() + "." + name, callingAssembly);
            }
            return type;
        }

        // A markup extension or element name: Name, else NameExtension.
        public static Type FindExtension(XNamespace ns, string name, Assembly callingAssembly)
        {
            return Find(ns, name, callingAssembly) ?? Find(ns, name + "Extension", callingAssembly);
        }

        // "prefix:Name" or "Name" (default namespace), as in TargetType="buttons:SfButton" or x:TypeArguments="x:Double".
        public static Type Parse(string qualifiedName, XElement scope, Assembly callingAssembly)
        {
            string text = qualifiedName.Trim();
            int colon = text.IndexOf(':');
            string prefix = colon < 0 ? null : text.Substring(0, colon);
            string name = colon < 0 ? text : text.Substring(colon + 1);
            XNamespace ns = prefix == null ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(prefix);
            if (ns == null)
            {
                throw new XamlParseException($"Undeclared xmlns prefix \"{prefix}\" in \"{qualifiedName}\".", scope);
            }
            Type type = Find(ns, name, callingAssembly);
            if (type == null)
            {
                throw new XamlParseException($"Type {qualifiedName} not found in xmlns {ns.NamespaceName}.", scope);
            }
            return type;
        }

        private static Type FindClr(string fullName, Assembly callingAssembly)
        {
            if (Cache.TryGetValue(fullName, out Type cached))
            {
                return cached;
            }
            Type type = Search(fullName);
            if (type == null && callingAssembly != null && ReferencesLoaded.TryAdd(callingAssembly, true))
            {
                LoadReferences(callingAssembly, new HashSet<string>());
                type = Search(fullName);
            }
            Cache[fullName] = type;
            return type;
        }

        private static Type Search(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type;
                try
                {
                    type = assembly.GetType(fullName, false);
                }
                catch (Exception)
                {
                    continue;
                }
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        // Referenced assemblies are loaded lazily by the runtime; a XAML may name a type of one not yet loaded.
        private static void LoadReferences(Assembly assembly, HashSet<string> seen)
        {
            foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
            {
                if (!seen.Add(reference.FullName))
                {
                    continue;
                }
                try
                {
                    LoadReferences(Assembly.Load(reference), seen);
                }
                catch (Exception)
                {
                    // Not loadable here (e.g. a facade); its types are not needed.
                }
            }
        }
    }
}
