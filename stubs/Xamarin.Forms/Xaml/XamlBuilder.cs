// Stands in for the tree builder of the Xamarin.Forms XAML loader: creates the elements of a parsed .xaml, sets
// attributes and property elements (bindable properties, CLR properties, attached properties, events wired to
// the code-behind's handlers), adds content, evaluates markup extensions, OnIdiom/OnPlatform, styles and setters,
// resources, x:Name/x:Key/x:Arguments/x:TypeArguments, and keeps DataTemplates unbuilt until they are used.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    // The objects built so far from the root down to the current element: where {StaticResource} looks.
    internal sealed class XamlChain
    {
        public XamlChain(object value, XamlChain next)
        {
            Value = value;
            Next = next;
        }

        public object Value { get; }

        public XamlChain Next { get; }
    }

    // One build: the loaded root, or one instance of a DataTemplate (its own name scope; Outer is the page's build).
    internal sealed class XamlContext
    {
        public XamlContext(object root, Type callingType, INameScope scope, XamlContext outer)
        {
            Root = root;
            CallingType = callingType;
            Scope = scope;
            Outer = outer;
        }

        public object Root { get; }

        public Type CallingType { get; }

        public Assembly Assembly => CallingType.GetTypeInfo().Assembly;

        public INameScope Scope { get; }

        public XamlContext Outer { get; }

        public XamlParseException Error(string message, IXmlLineInfo where, Exception inner = null)
        {
            return new XamlParseException($"{CallingType.FullName}: {message}", where, inner);
        }
    }

    // Handed to IMarkupExtension.ProvideValue (StaticResourceExtension) when it runs from XAML.
    internal sealed class XamlServiceProvider : IServiceProvider
    {
        private readonly XamlContext _context;
        private readonly XamlChain _chain;
        private readonly XElement _element;

        public XamlServiceProvider(XamlContext context, XamlChain chain, XElement element)
        {
            _context = context;
            _chain = chain;
            _element = element;
        }

        public object GetService(Type serviceType)
        {
            // Answers only a request for a type this provider itself implements, such as
            // IServiceProvider or object, so an extension asking for IProvideValueTarget,
            // IXamlTypeResolver or IRootObjectProvider gets null here, whereas the Xamarin.Forms
            // XAML loader supplies those services.
            return serviceType.GetTypeInfo().IsInstanceOfType(this) ? this : null;
        }

        public object FindResource(string key)
        {
            return XamlBuilder.FindResource(key, _chain, _element, _context);
        }
    }

    // What an attribute or property element names on an element.
    internal sealed class XamlMember
    {
        public string Name { get; set; }

        public BindableProperty Bindable { get; set; }

        public PropertyInfo Property { get; set; }

        public EventInfo Event { get; set; }

        public Type ValueType { get; set; }

        public bool IsCollection => typeof(IEnumerable).GetTypeInfo().IsAssignableFrom(ValueType.GetTypeInfo()) && ValueType != typeof(string);
    }

    internal static class XamlBuilder
    {
        // An OnIdiom/OnPlatform with no value for this device: the property is left alone.
        private static readonly object Unset = new object();

        public static void Load(object view, XElement root, Type callingType)
        {
            var scope = new NameScope();
            if (view is BindableObject bindable)
            {
                NameScope.SetNameScope(bindable, scope);
            }
            var context = new XamlContext(view, callingType, scope, null);
            Register(view, root, context);
            Fill(view, root, context, new XamlChain(view, null), null);
        }

        public static object FindResource(string key, XamlChain chain, XElement where, XamlContext context)
        {
            for (XamlChain link = chain; link != null; link = link.Next)
            {
                ResourceDictionary resources = link.Value as ResourceDictionary ?? (link.Value as IResourcesProvider)?.Resources;
                if (resources != null && resources.TryGetValue(key, out object value))
                {
                    return value;
                }
            }
            ResourceDictionary application = Application.Current?.Resources;
            if (application != null && application.TryGetValue(key, out object found))
            {
                return found;
            }
            throw context.Error($"StaticResource not found for key {key}.", where);
        }

        // Resources first (so any value may use them), then attributes, then property elements and content in order.
        private static void Fill(object instance, XElement element, XamlContext context, XamlChain chain, ICollection<string> consumed)
        {
            foreach (XElement child in element.Elements().Where(e => IsPropertyElement(e) && MemberName(e) == "Resources"))
            {
                ApplyPropertyElement(instance, child, context, chain);
            }
            IEnumerable<XAttribute> attributes = element.Attributes()
                .Where(a => !a.IsNamespaceDeclaration && !XamlNames.IsX(a.Name.Namespace))
                .Where(a => consumed == null || !consumed.Contains(a.Name.LocalName));
            if (instance is Setter)
            {
                // Value is converted to the type of the Property.
                attributes = attributes.OrderBy(a => a.Name.LocalName == nameof(Setter.Property) ? 0 : 1);
            }
            foreach (XAttribute attribute in attributes.ToList())
            {
                ApplyAttribute(instance, element, attribute, context, chain);
            }
            foreach (XNode node in element.Nodes())
            {
                if (node is XElement child)
                {
                    if (XamlNames.IsX(child.Name.Namespace) && child.Name.LocalName == "Arguments")
                    {
                        continue;
                    }
                    if (IsPropertyElement(child))
                    {
                        if (MemberName(child) != "Resources")
                        {
                            ApplyPropertyElement(instance, child, context, chain);
                        }
                        continue;
                    }
                    AddContent(instance, element, child, context, chain);
                }
            }
        }

        // Builds the object an element stands for; chain: the objects above it.
        private static object BuildValue(XElement element, XamlContext context, XamlChain chain)
        {
            try
            {
                XNamespace ns = element.Name.Namespace;
                string name = element.Name.LocalName;
                if (XamlNames.IsX(ns))
                {
                    Type primitive = XamlTypes.Find(ns, name, context.Assembly)
                        ?? throw context.Error($"Unknown element x:{name}.", element);
                    return XamlValues.Convert(element.Value, primitive, null);
                }
                if (XamlNames.IsForms(ns) && (name == "OnIdiom" || name == "OnPlatform"))
                {
                    return EvaluateOnElement(element, name, context, chain);
                }
                if (XamlNames.IsForms(ns) && name == "DataTemplate")
                {
                    return BuildDataTemplate(element, context, chain);
                }
                Type type = XamlTypes.FindExtension(ns, name, context.Assembly);
                if (type == null)
                {
                    throw context.Error($"Type {name} not found in xmlns {ns.NamespaceName}.", element);
                }
                if (typeof(IMarkupExtension).GetTypeInfo().IsAssignableFrom(type.GetTypeInfo()))
                {
                    object extension = Create(type, element, context, chain, out ICollection<string> used);
                    Fill(extension, element, context, chain, used);
                    return ((IMarkupExtension)extension).ProvideValue(new XamlServiceProvider(context, chain, element));
                }
                object instance = Create(type, element, context, chain, out ICollection<string> consumed);
                Register(instance, element, context);
                Fill(instance, element, context, new XamlChain(instance, chain), consumed);
                return instance;
            }
            catch (Exception e) when (!(e is XamlParseException))
            {
                throw context.Error(Unwrap(e).Message, element, Unwrap(e));
            }
        }

        // x:Arguments, else the parameterless constructor, else one whose parameters are all named by attributes
        // (as Style(Type targetType) with TargetType="Label").
        private static object Create(Type type, XElement element, XamlContext context, XamlChain chain, out ICollection<string> consumed)
        {
            // x:FactoryMethod is never read here, and Fill skips every x: attribute, so only
            // constructors are tried and any x:Arguments must fit a constructor; the Xamarin.Forms
            // loader instead calls the named static factory method with those arguments.
            consumed = null;
            XElement argumentsElement = element.Elements()
                .FirstOrDefault(e => XamlNames.IsX(e.Name.Namespace) && e.Name.LocalName == "Arguments");
            IEnumerable<ConstructorInfo> constructors = type.GetTypeInfo().DeclaredConstructors.Where(c => c.IsPublic && !c.IsStatic);
            if (argumentsElement != null)
            {
                object[] arguments = argumentsElement.Elements().Select(e => BuildValue(e, context, chain)).ToArray();
                foreach (ConstructorInfo constructor in constructors.Where(c => c.GetParameters().Length == arguments.Length))
                {
                    ParameterInfo[] parameters = constructor.GetParameters();
                    if (arguments.Select((v, i) => v == null || parameters[i].ParameterType.GetTypeInfo().IsInstanceOfType(v)).All(ok => ok))
                    {
                        return constructor.Invoke(arguments);
                    }
                }
                throw context.Error($"No constructor of {type.Name} takes the given x:Arguments.", element);
            }
            if (type.GetTypeInfo().IsValueType || constructors.Any(c => c.GetParameters().Length == 0))
            {
                return Activator.CreateInstance(type);
            }
            var attributes = element.Attributes()
                .Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None)
                .ToDictionary(a => a.Name.LocalName, StringComparer.OrdinalIgnoreCase);
            ConstructorInfo named = constructors
                .Where(c => c.GetParameters().Length > 0 && c.GetParameters().All(p => attributes.ContainsKey(p.Name)))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault()
                ?? throw context.Error($"{type.Name} has no parameterless constructor.", element);
            var values = new List<object>();
            consumed = new List<string>();
            foreach (ParameterInfo parameter in named.GetParameters())
            {
                XAttribute attribute = attributes[parameter.Name];
                consumed.Add(attribute.Name.LocalName);
                object value = EvaluateText(attribute.Value, element, context, chain, parameter.ParameterType, type);
                values.Add(ConvertValue(value, parameter.ParameterType, type, element, context));
            }
            return named.Invoke(values.ToArray());
        }

        // x:Name: registered in the build's name scope; on the page itself, also stored in the code-behind's field.
        private static void Register(object instance, XElement element, XamlContext context)
        {
            string name = DirectiveValue(element, "Name");
            if (name == null)
            {
                return;
            }
            context.Scope.RegisterName(name, instance);
            if (context.Outer != null)
            {
                return;
            }
            for (Type type = context.Root.GetType(); type != null; type = type.GetTypeInfo().BaseType)
            {
                FieldInfo field = type.GetTypeInfo().DeclaredFields
                    .FirstOrDefault(f => !f.IsStatic && f.Name == name && f.FieldType.GetTypeInfo().IsInstanceOfType(instance));
                if (field != null)
                {
                    field.SetValue(context.Root, instance);
                    return;
                }
            }
        }

        private static void ApplyAttribute(object instance, XElement element, XAttribute attribute, XamlContext context, XamlChain chain)
        {
            try
            {
                string name = attribute.Name.LocalName;
                Type owner = null;
                int dot = name.LastIndexOf('.');
                if (dot >= 0)
                {
                    XNamespace ns = attribute.Name.Namespace == XNamespace.None ? element.GetDefaultNamespace() : attribute.Name.Namespace;
                    owner = XamlTypes.Find(ns, name.Substring(0, dot), context.Assembly)
                        ?? throw context.Error($"Type {name.Substring(0, dot)} not found in xmlns {ns.NamespaceName}.", element);
                    name = name.Substring(dot + 1);
                }
                if (instance is Setter setter && owner == null && name == nameof(Setter.Property))
                {
                    setter.Property = ResolveBindableProperty(attribute.Value, StyleTargetType(chain), element, context);
                    return;
                }
                XamlMember member = ResolveMember(instance.GetType(), owner, name, element, context);
                if (member.Event != null)
                {
                    ConnectEvent(instance, member.Event, attribute.Value.Trim(), element, context);
                    return;
                }
                object value = EvaluateText(attribute.Value, element, context, chain, TargetType(instance, member, chain), instance.GetType());
                SetMember(instance, member, value, element, context, chain);
            }
            catch (Exception e) when (!(e is XamlParseException))
            {
                throw context.Error($"{attribute.Name.LocalName}=\"{attribute.Value}\": {Unwrap(e).Message}", element, Unwrap(e));
            }
        }

        // <Label.Style>, <Grid.RowDefinitions>, <ContentPage.Resources>, <NavigationPage.TitleView> (attached), ...
        private static void ApplyPropertyElement(object instance, XElement propertyElement, XamlContext context, XamlChain chain)
        {
            string local = propertyElement.Name.LocalName;
            int dot = local.LastIndexOf('.');
            Type owner = XamlTypes.Find(propertyElement.Name.Namespace, local.Substring(0, dot), context.Assembly)
                ?? throw context.Error($"Type {local.Substring(0, dot)} not found in xmlns {propertyElement.Name.NamespaceName}.", propertyElement);
            XamlMember member = ResolveMember(instance.GetType(), owner, local.Substring(dot + 1), propertyElement, context);
            foreach (XElement child in propertyElement.Elements())
            {
                SetOrAdd(instance, member, BuildValue(child, context, chain), child, context, chain);
            }
        }

        private static void AddContent(object instance, XElement element, XElement child, XamlContext context, XamlChain chain)
        {
            XamlMember content = ContentMember(instance.GetType(), element, context);
            if (content != null)
            {
                SetOrAdd(instance, content, BuildValue(child, context, chain), child, context, chain);
                return;
            }
            if (instance is IEnumerable && !(instance is string))
            {
                // A ResourceDictionary's entries, a collection's items.
                AddItem(instance, BuildValue(child, context, chain), child, context);
                return;
            }
            throw context.Error($"{instance.GetType().Name} has no content property for <{child.Name.LocalName}>.", child);
        }

        // A value for a collection property (not itself a collection of that type) is added to it, else it is set.
        private static void SetOrAdd(object instance, XamlMember member, object value, XElement valueElement, XamlContext context, XamlChain chain)
        {
            if (value == Unset)
            {
                return;
            }
            if (member.IsCollection && value != null && !(value is BindingBase)
                && !member.ValueType.GetTypeInfo().IsInstanceOfType(value))
            {
                AddItem(GetCollection(instance, member, valueElement, context), value, valueElement, context);
                return;
            }
            SetMember(instance, member, value, valueElement, context, chain);
        }

        private static object GetCollection(object instance, XamlMember member, XElement where, XamlContext context)
        {
            object collection = null;
            if (member.Property != null && member.Property.GetMethod != null && member.Property.GetMethod.IsPublic)
            {
                collection = member.Property.GetValue(instance);
            }
            else if (member.Bindable != null)
            {
                collection = ((BindableObject)instance).GetValue(member.Bindable);
            }
            if (collection == null)
            {
                if (member.ValueType.GetTypeInfo().IsAbstract || member.ValueType.GetTypeInfo().IsInterface)
                {
                    throw context.Error($"{member.Name} is null and cannot be created.", where);
                }
                collection = Activator.CreateInstance(member.ValueType);
                SetMember(instance, member, collection, where, context, null);
            }
            return collection;
        }

        private static void AddItem(object collection, object value, XElement valueElement, XamlContext context)
        {
            if (value == Unset)
            {
                return;
            }
            if (collection is ResourceDictionary resources)
            {
                string key = DirectiveValue(valueElement, "Key");
                if (key != null)
                {
                    resources.Add(key, value);
                }
                else if (value is Style style)
                {
                    resources.Add(style);
                }
                else
                {
                    throw context.Error("A resource needs an x:Key.", valueElement);
                }
                return;
            }
            Type valueType = value?.GetType() ?? typeof(object);
            IEnumerable<MethodInfo> candidates = collection.GetType().GetRuntimeMethods()
                .Where(m => m.IsPublic && !m.IsStatic && m.Name == "Add")
                .Concat(collection.GetType().GetTypeInfo().ImplementedInterfaces.SelectMany(i => i.GetRuntimeMethods().Where(m => m.Name == "Add")));
            MethodInfo add = candidates.FirstOrDefault(m => m.GetParameters().Length == 1
                && (value == null || m.GetParameters()[0].ParameterType.GetTypeInfo().IsAssignableFrom(valueType.GetTypeInfo())));
            if (add == null)
            {
                throw context.Error($"Cannot add a {valueType.Name} to {collection.GetType().Name}.", valueElement);
            }
            add.Invoke(collection, new[] { value });
        }

        private static void SetMember(object instance, XamlMember member, object value, XElement where, XamlContext context, XamlChain chain)
        {
            if (value == Unset)
            {
                return;
            }
            if (value is BindingBase binding && member.Bindable != null
                && !typeof(BindingBase).GetTypeInfo().IsAssignableFrom(member.Bindable.ReturnType.GetTypeInfo()))
            {
                ((BindableObject)instance).SetBinding(member.Bindable, binding);
                return;
            }
            if (value is BindingBase && member.Bindable == null && !member.ValueType.GetTypeInfo().IsInstanceOfType(value))
            {
                throw context.Error($"{member.Name} is not a bindable property: it cannot take a Binding.", where);
            }
            Type target = TargetType(instance, member, chain);
            Type elementType = instance is Setter ? StyleTargetType(chain) : instance.GetType();
            value = ConvertValue(value, target, elementType, where, context);
            if (member.Bindable != null)
            {
                ((BindableObject)instance).SetValue(member.Bindable, value);
            }
            else if (member.Property != null && member.Property.SetMethod != null && member.Property.SetMethod.IsPublic)
            {
                member.Property.SetValue(instance, value);
            }
            else
            {
                throw context.Error($"{member.Name} is read-only.", where);
            }
        }

        // The type a value is converted to: the property's, except a Setter's Value, which takes its Property's.
        private static Type TargetType(object instance, XamlMember member, XamlChain chain)
        {
            if (instance is Setter setter && member.Name == nameof(Setter.Value) && setter.Property != null)
            {
                return setter.Property.ReturnType;
            }
            return member.ValueType;
        }

        private static object ConvertValue(object value, Type target, Type elementType, XElement where, XamlContext context)
        {
            if (value is string text && target == typeof(Type))
            {
                return XamlTypes.Parse(text, where, context.Assembly);
            }
            return XamlValues.ConvertObject(value, target, elementType);
        }

        // An attribute's text: a markup extension's value, else the text itself ("{}" escapes a leading brace).
        private static object EvaluateText(string text, XElement element, XamlContext context, XamlChain chain, Type target, Type elementType)
        {
            if (!MarkupNode.IsMarkup(text.TrimStart()))
            {
                return MarkupNode.Unescape(text);
            }
            MarkupNode node;
            try
            {
                node = MarkupNode.Parse(text.Trim());
            }
            catch (FormatException e)
            {
                throw context.Error(e.Message, element, e);
            }
            return EvaluateMarkup(node, element, context, chain, target, elementType);
        }

        private static object EvaluateMarkup(MarkupNode node, XElement element, XamlContext context, XamlChain chain, Type target, Type elementType)
        {
            XNamespace ns = node.Prefix.Length == 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(node.Prefix);
            if (ns == null)
            {
                throw context.Error($"Undeclared xmlns prefix \"{node.Prefix}\" in {{{node.Prefix}:{node.Name}}}.", element);
            }
            if (XamlNames.IsForms(ns))
            {
                switch (node.Name)
                {
                    case "Binding":
                        return BuildBinding(node, element, context, chain);
                    case "StaticResource":
                        return FindResource(Argument(node, "Key", element, context), chain, element, context);
                    case "OnIdiom":
                        var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        foreach (KeyValuePair<string, object> argument in node.Arguments)
                        {
                            // A positional value is rejected here, whereas the Xamarin.Forms
                            // {OnIdiom} takes a positional value as its Default.
                            if (argument.Key == null)
                            {
                                throw context.Error($"{{{node.Name}}} takes named values only.", element);
                            }
                            values[argument.Key] = argument.Value is MarkupNode inner
                                ? EvaluateMarkup(inner, element, context, chain, target, elementType)
                                : argument.Value;
                        }
                        return Select(node.Name, values, target, elementType, element, context);
                }
            }
            // Only {Binding}, {StaticResource} and {OnIdiom} from the Forms namespace are known in
            // this stub. {DynamicResource}, {OnPlatform}, {TemplateBinding}, {x:Static}, {x:Null},
            // {x:Type}, {x:Reference} and any custom extension written in braces end in this
            // error, whereas Xamarin.Forms evaluates them. A custom extension still works when
            // written as an element.
            throw context.Error($"Unknown markup extension {node.Name}.", element);
        }

        // {Binding Path, Mode=..., Converter=..., ConverterParameter=..., StringFormat=..., Source=...}; {Binding} and
        // {Binding .} bind to the context itself.
        private static Binding BuildBinding(MarkupNode node, XElement element, XamlContext context, XamlChain chain)
        {
            var binding = new Binding { Path = "." };
            XamlMember path = ResolveMember(typeof(Binding), null, nameof(Binding.Path), element, context);
            SetArguments(binding, node, path, element, context, chain);
            return binding;
        }

        private static void SetArguments(object target, MarkupNode node, XamlMember positional, XElement element, XamlContext context, XamlChain chain)
        {
            foreach (KeyValuePair<string, object> argument in node.Arguments)
            {
                XamlMember member = argument.Key == null
                    ? positional ?? throw context.Error($"{node.Name} takes no positional value.", element)
                    : ResolveMember(target.GetType(), null, argument.Key, element, context);
                object value = argument.Value is MarkupNode inner
                    ? EvaluateMarkup(inner, element, context, chain, member.ValueType, target.GetType())
                    : argument.Value;
                SetMember(target, member, value, element, context, chain);
            }
        }

        private static string Argument(MarkupNode node, string name, XElement element, XamlContext context)
        {
            foreach (KeyValuePair<string, object> argument in node.Arguments)
            {
                if ((argument.Key == null || argument.Key == name) && argument.Value is string value)
                {
                    return value;
                }
            }
            throw context.Error($"{{{node.Name}}} needs a {name}.", element);
        }

        // <OnIdiom x:TypeArguments="T" Phone=".." Tablet=".."> (or <OnIdiom.Phone> elements) and
        // <OnPlatform x:TypeArguments="T"><On Platform="iOS, Android" Value=".." /></OnPlatform>: the value for this
        // device (its idiom or platform; none: the property is left alone), converted to T. Every value is built, as
        // Xamarin.Forms does.
        private static object EvaluateOnElement(XElement element, string kind, XamlContext context, XamlChain chain)
        {
            string typeArguments = DirectiveValue(element, "TypeArguments")
                ?? throw context.Error($"{kind} needs x:TypeArguments.", element);
            Type target = XamlTypes.Parse(typeArguments, element, context.Assembly);
            Type elementType = chain?.Value?.GetType();
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None))
            {
                values[attribute.Name.LocalName] = EvaluateText(attribute.Value, element, context, chain, target, elementType);
            }
            foreach (XElement child in element.Elements())
            {
                if (IsPropertyElement(child))
                {
                    values[MemberName(child)] = ElementValue(child, context, chain);
                }
                else if (kind == "OnPlatform" && XamlNames.IsForms(child.Name.Namespace) && child.Name.LocalName == "On")
                {
                    string platforms = child.Attribute("Platform")?.Value
                        ?? throw context.Error("<On> needs a Platform.", child);
                    string text = child.Attribute("Value")?.Value
                        ?? throw context.Error("<On> needs a Value.", child);
                    object value = EvaluateText(text, child, context, chain, target, elementType);
                    foreach (string platform in platforms.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0))
                    {
                        if (!values.ContainsKey(platform))
                        {
                            values[platform] = value;
                        }
                    }
                }
                else
                {
                    throw context.Error($"Unexpected <{child.Name.LocalName}> in {kind}.", child);
                }
            }
            return Select(kind, values, target, elementType, element, context);
        }

        // A property element's value: its single child element built, or its text.
        private static object ElementValue(XElement element, XamlContext context, XamlChain chain)
        {
            List<XElement> children = element.Elements().Where(e => !IsPropertyElement(e)).ToList();
            if (children.Count > 1)
            {
                throw context.Error($"<{element.Name.LocalName}> takes a single value.", element);
            }
            return children.Count == 1 ? BuildValue(children[0], context, chain) : element.Value.Trim();
        }

        private static object Select(string kind, Dictionary<string, object> values, Type target, Type elementType, XElement element, XamlContext context)
        {
            // A Default entry, whether Default="..", <OnIdiom.Default> or <OnPlatform.Default>, is
            // stored in values but never looked up, so a device with no value of its own gets
            // Unset and keeps the property as it was. Xamarin.Forms OnIdiom and OnPlatform fall
            // back to Default instead.
            string key = kind == "OnIdiom" ? Device.Idiom.ToString() : Device.RuntimePlatform;
            if (!values.TryGetValue(key, out object value))
            {
                return Unset;
            }
            try
            {
                return target == null || value is BindingBase ? value : ConvertValue(value, target, elementType, element, context);
            }
            catch (Exception e) when (!(e is XamlParseException))
            {
                throw context.Error($"{kind} {key} value: {Unwrap(e).Message}", element, Unwrap(e));
            }
        }

        // Built each time the template is used, with its own name scope; its x:Names are not the page's fields.
        private static DataTemplate BuildDataTemplate(XElement element, XamlContext context, XamlChain chain)
        {
            List<XElement> contents = element.Elements().Where(e => !IsPropertyElement(e)).ToList();
            if (contents.Count != 1)
            {
                throw context.Error("A DataTemplate holds exactly one element.", element);
            }
            XElement content = contents[0];
            return new DataTemplate(() =>
            {
                var templateContext = new XamlContext(context.Root, context.CallingType, new NameScope(), context);
                object view = BuildValue(content, templateContext, chain);
                if (view is BindableObject bindable)
                {
                    NameScope.SetNameScope(bindable, templateContext.Scope);
                }
                return view;
            });
        }

        private static void ConnectEvent(object instance, EventInfo eventInfo, string handlerName, XElement where, XamlContext context)
        {
            object root = context.Root;
            for (Type type = root.GetType(); type != null; type = type.GetTypeInfo().BaseType)
            {
                foreach (MethodInfo method in type.GetTypeInfo().DeclaredMethods.Where(m => m.Name == handlerName))
                {
                    Delegate handler;
                    try
                    {
                        handler = method.IsStatic
                            ? method.CreateDelegate(eventInfo.EventHandlerType)
                            : method.CreateDelegate(eventInfo.EventHandlerType, root);
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                    eventInfo.AddEventHandler(instance, handler);
                    return;
                }
            }
            throw context.Error(
                $"No method {handlerName} matching {eventInfo.EventHandlerType.Name} for event {eventInfo.Name} found on {root.GetType().FullName}.",
                where);
        }

        // "FontSize" on the Style's TargetType, or "AbsoluteLayout.LayoutFlags" (attached).
        private static BindableProperty ResolveBindableProperty(string text, Type targetType, XElement where, XamlContext context)
        {
            string value = text.Trim();
            int dot = value.LastIndexOf('.');
            Type owner = dot < 0 ? targetType : XamlTypes.Parse(value.Substring(0, dot), where, context.Assembly);
            if (owner == null)
            {
                throw context.Error($"Setter Property=\"{value}\" needs a Style with a TargetType.", where);
            }
            string name = dot < 0 ? value : value.Substring(dot + 1);
            return FindBindableProperty(owner, name)
                ?? throw context.Error($"No bindable property {name} on {owner.Name}.", where);
        }

        private static Type StyleTargetType(XamlChain chain)
        {
            for (XamlChain link = chain; link != null; link = link.Next)
            {
                if (link.Value is Style style)
                {
                    return style.TargetType;
                }
            }
            return null;
        }

        private static XamlMember ResolveMember(Type type, Type owner, string name, XElement where, XamlContext context)
        {
            if (owner != null && !owner.GetTypeInfo().IsAssignableFrom(type.GetTypeInfo()))
            {
                BindableProperty attached = FindBindableProperty(owner, name);
                if (attached != null)
                {
                    return new XamlMember { Name = name, Bindable = attached, ValueType = attached.ReturnType };
                }
                throw context.Error($"No attached property {owner.Name}.{name} found for {type.Name}.", where);
            }
            for (Type t = type; t != null; t = t.GetTypeInfo().BaseType)
            {
                EventInfo eventInfo = t.GetTypeInfo().DeclaredEvents
                    .FirstOrDefault(e => e.Name == name && e.AddMethod != null && e.AddMethod.IsPublic && !e.AddMethod.IsStatic);
                if (eventInfo != null)
                {
                    return new XamlMember { Name = name, Event = eventInfo };
                }
            }
            BindableProperty bindable = FindBindableProperty(type, name);
            PropertyInfo property = null;
            for (Type t = type; t != null && property == null; t = t.GetTypeInfo().BaseType)
            {
                property = t.GetTypeInfo().DeclaredProperties.FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0
                    && ((p.GetMethod != null && p.GetMethod.IsPublic && !p.GetMethod.IsStatic)
                        || (p.SetMethod != null && p.SetMethod.IsPublic && !p.SetMethod.IsStatic)));
            }
            if (bindable == null && property == null)
            {
                throw context.Error($"No property, bindable property, or event found for '{name}' on {type.Name}.", where);
            }
            return new XamlMember
            {
                Name = name,
                Bindable = bindable,
                Property = property,
                ValueType = bindable?.ReturnType ?? property.PropertyType
            };
        }

        private static BindableProperty FindBindableProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.GetTypeInfo().BaseType)
            {
                FieldInfo field = t.GetTypeInfo().GetDeclaredField(name + "Property");
                if (field != null && field.IsStatic && field.IsPublic && field.FieldType == typeof(BindableProperty))
                {
                    return (BindableProperty)field.GetValue(null);
                }
            }
            return null;
        }

        // [ContentProperty] of the type or a base type.
        private static XamlMember ContentMember(Type type, XElement where, XamlContext context)
        {
            for (Type t = type; t != null; t = t.GetTypeInfo().BaseType)
            {
                ContentPropertyAttribute attribute = t.GetTypeInfo().GetCustomAttribute<ContentPropertyAttribute>(false);
                if (attribute != null)
                {
                    return ResolveMember(type, null, attribute.Name, where, context);
                }
            }
            return null;
        }

        private static bool IsPropertyElement(XElement element)
        {
            return element.Name.LocalName.IndexOf('.') >= 0;
        }

        private static string MemberName(XElement propertyElement)
        {
            string local = propertyElement.Name.LocalName;
            return local.Substring(local.LastIndexOf('.') + 1);
        }

        private static string DirectiveValue(XElement element, string name)
        {
            return element.Attribute(XName.Get(name, XamlNames.X))?.Value;
        }

        private static Exception Unwrap(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            return e;
        }
    }
}
