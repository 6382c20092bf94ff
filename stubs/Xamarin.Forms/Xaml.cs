// Stand-in for Xamarin.Forms (not served by any registry here): the run-time half of the XAML step. The generated
// InitializeComponent() calls XamlLoader.Load, which reads the embedded .xaml and builds the elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Builds a page at run time from XAML embedded in its assembly. XamlLoader opens the resource
    /// and hands its root element to a Builder, which walks attributes and child elements, creates
    /// objects by reflection, sets or binds properties, wires events to methods on the root, and
    /// collects the x:Name objects. Xamarin.Forms can instead compile XAML at build time under
    /// XamlCompilation, but here that attribute only stores its option.
    /// </summary>
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) => XamlCompilationOptions = xamlCompilationOptions;

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo where = null)
            : base(where != null && where.HasLineInfo() ? $"Position {where.LineNumber}:{where.LinePosition}. {message}" : message) { }
    }

    public static class XamlLoader
    {
        /// <summary>Builds the .xaml embedded in type's assembly under that resource name onto root; returns the x:Name objects.</summary>
        public static IDictionary<string, object> Load(object root, Type type, string resource)
        {
            XDocument doc;
            using (var stream = type.Assembly.GetManifestResourceStream(resource)
                                ?? throw new XamlParseException($"No embedded XAML '{resource}' in {type.Assembly.GetName().Name}"))
                doc = XDocument.Load(stream, LoadOptions.SetLineInfo);
            var builder = new Builder(root, type.Assembly);
            builder.Fill(root, doc.Root);
            return builder.Names;
        }
    }

    sealed class Builder
    {
        const string Xf = "http://xamarin.com/schemas/2014/forms";
        const string X = "http://schemas.microsoft.com/winfx/2009/xaml";

        // Layout and look that no code reads: accepted and dropped when the element has no such property.
        static readonly HashSet<string> Dropped = new HashSet<string>
        {
            "FontSize", "FontAttributes", "FontFamily", "TextColor", "PlaceholderColor", "Placeholder", "HorizontalTextAlignment",
            "VerticalTextAlignment", "HorizontalOptions", "VerticalOptions", "Margin", "Padding", "Spacing", "Orientation",
            "Keyboard", "IsPassword", "MaxLength", "Aspect", "CornerRadius", "HasShadow", "BorderColor", "BorderWidth",
            "BorderRadius", "OutlineColor", "RowHeight", "SeparatorVisibility", "SeparatorColor", "HasUnevenRows",
            "CachingStrategy", "IsPullToRefreshEnabled", "RefreshCommand", "IsRefreshing", "Title", "TitleColor", "StyleId",
            "Order", "Priority", "Icon", "IconImageSource", "NumberOfTapsRequired", "LineBreakMode", "MinimumWidthRequest",
            "MinimumHeightRequest", "Opacity", "Color", "RowDefinitions", "ColumnDefinitions", "RowSpacing", "ColumnSpacing",
            "AutomationId", "InputTransparent", "ReturnType", "IsSpellCheckEnabled", "IsTextPredictionEnabled",
            "ClearButtonVisibility", "MaxLines", "TextTransform", "CharacterSpacing", "IsClippedToBounds", "MasterBehavior",
            "Style", "ImageSource", "ContentLayout", "OnColor", "ThumbColor", "HorizontalScrollBarVisibility",
            "VerticalScrollBarVisibility", "SelectionMode", "BarBackgroundColor", "BarTextColor",
        };

        readonly object root;
        readonly Assembly assembly;

        internal Builder(object root, Assembly assembly)
        {
            this.root = root;
            this.assembly = assembly;
        }

        internal Dictionary<string, object> Names { get; } = new Dictionary<string, object>();

        internal void Fill(object obj, XElement e)
        {
            foreach (var a in e.Attributes())
            {
                if (a.IsNamespaceDeclaration)
                    continue;
                if (a.Name.NamespaceName == X)
                {
                    if (a.Name.LocalName == "Name")
                    {
                        Names[a.Value] = obj;
                        if (obj is Element el)
                            el.XName = a.Value;
                    }
                    continue; // x:Class, x:Key, x:TypeArguments ...
                }
                SetAttribute(obj, a, e);
            }
            foreach (var child in e.Elements())
            {
                var dot = child.Name.LocalName.LastIndexOf('.');
                if (dot >= 0)
                    SetPropertyElement(obj, child.Name.LocalName.Substring(dot + 1), child);
                else
                    AddContent(obj, child);
            }
        }

        object Create(XElement e)
        {
            string ns = e.Name.NamespaceName, name = e.Name.LocalName;
            if (ns == X)
                return CreateX(e);
            if (ns == Xf && name == "OnPlatform")
                return OnPlatform(e);
            if (ns == Xf && name == "DataTemplate")
            {
                var content = e.Elements().SingleOrDefault() ?? throw new XamlParseException("DataTemplate needs one element", e);
                return new DataTemplate(() => new Builder(root, assembly).Create(content));
            }
            var type = ResolveType(e.Name, e);
            if (!e.HasElements && e.Value.Trim().Length > 0) // <Color x:Key="...">#2C3E50</Color>
                return Convert(e.Value.Trim(), type, e);
            object obj;
            try { obj = Activator.CreateInstance(type); }
            catch (TargetInvocationException ex) { throw ex.InnerException ?? ex; }
            Fill(obj, e);
            return obj;
        }

        object CreateX(XElement e)
        {
            switch (e.Name.LocalName)
            {
                case "String": return e.Value;
                case "Double": return Convert(e.Value, typeof(double), e);
                case "Int32": return Convert(e.Value, typeof(int), e);
                case "Boolean": return Convert(e.Value, typeof(bool), e);
                case "Array":
                    var typeName = Markup((string)e.Attribute("Type") ?? "", e, out var arg) == "x:Type" ? arg : (string)e.Attribute("Type");
                    var type = ResolveType(TypeName(typeName, e), e);
                    var values = e.Elements().Select(Create).ToList();
                    var array = Array.CreateInstance(type, values.Count);
                    for (var i = 0; i < values.Count; i++)
                        array.SetValue(Convert(values[i], type, e), i);
                    return array;
                default:
                    throw new XamlParseException($"x:{e.Name.LocalName} is not supported by the stand-in", e);
            }
        }

        /// <summary>OnPlatform: the value for Device.RuntimePlatform, from &lt;On Platform Value&gt; or the old Android="" iOS="" form.</summary>
        static object OnPlatform(XElement e)
        {
            var platform = Device.RuntimePlatform;
            var value = (string)e.Attribute(platform);
            foreach (var on in e.Elements().Where(c => c.Name.LocalName == "On"))
                if (((string)on.Attribute("Platform") ?? "").Split(',').Any(p => p.Trim() == platform))
                    value = (string)on.Attribute("Value");
            return value ?? (string)e.Attribute("Default");
        }

        void SetAttribute(object obj, XAttribute a, XElement e)
        {
            var name = a.Name.LocalName;
            // Xamarin.Forms sets these attached values on the element. This stub skips every
            // dotted attribute without checking it, so a misspelt one raises no error.
            if (name.Contains("."))
                return; // attached layout properties: Grid.Row, AbsoluteLayout.LayoutBounds, NavigationPage.HasNavigationBar ...
            var type = obj.GetType();
            var ev = type.GetEvent(name);
            if (ev != null)
            {
                Connect(obj, ev, a.Value, e);
                return;
            }
            var p = Reflect.Prop(type, name);
            if (p == null || !p.CanWrite)
            {
                if (Dropped.Contains(name))
                    return;
                throw new XamlParseException($"No property, bindable property, or event found for '{name}' on {type.Name}", e);
            }
            var kind = Markup(a.Value, e, out var args);
            switch (kind)
            {
                case null:
                    p.SetValue(obj, Convert(a.Value, p.PropertyType, e));
                    break;
                case "Binding":
                    var binding = ParseBinding(args, e);
                    if (typeof(BindingBase).IsAssignableFrom(p.PropertyType))
                        p.SetValue(obj, binding); // ItemDisplayBinding
                    else if (obj is Element target)
                        target.SetBinding(p, binding);
                    else
                        throw new XamlParseException($"Cannot bind {name}: {type.Name} is not an Element", e);
                    break;
                case "StaticResource":
                    p.SetValue(obj, Convert(Resource(args.Trim(), e), p.PropertyType, e));
                    break;
                // Xamarin.Forms also accepts {DynamicResource}, {x:Static}, {x:Type} and other
                // extensions on attributes, but here only Binding and StaticResource are handled.
                default:
                    throw new XamlParseException($"Markup extension {{{kind}}} is not supported by the stand-in", e);
            }
        }

        void SetPropertyElement(object obj, string name, XElement child)
        {
            var p = Reflect.Prop(obj.GetType(), name);
            if (p == null)
            {
                if (Dropped.Contains(name))
                    return;
                throw new XamlParseException($"No property, bindable property, or event found for '{name}' on {obj.GetType().Name}", child);
            }
            var values = child.HasElements ? child.Elements().Select(Create).ToList() : new List<object> { child.Value.Trim() };
            if (p.GetValue(obj) is IList list && (!p.CanWrite || values.Count != 1 || !p.PropertyType.IsInstanceOfType(values[0])))
            {
                foreach (var v in values)
                    list.Add(v);
                return;
            }
            if (values.Count != 1)
                throw new XamlParseException($"{name} takes one value", child);
            if (values[0] != null) // an OnPlatform without a value for this platform
                p.SetValue(obj, Convert(values[0], p.PropertyType, child));
        }

        void AddContent(object obj, XElement child)
        {
            if (obj is ResourceDictionary resources)
            {
                var key = (string)child.Attribute(XName.Get("Key", X)) ?? throw new XamlParseException("A resource needs an x:Key", child);
                resources[key] = Create(child);
                return;
            }
            var content = obj.GetType().GetCustomAttribute<ContentPropertyAttribute>(true)
                          ?? throw new XamlParseException($"{obj.GetType().Name} takes no content element", child);
            var p = Reflect.Prop(obj.GetType(), content.Name);
            var value = Create(child);
            if (!p.CanWrite)
                ((IList)p.GetValue(obj)).Add(value);
            else
                p.SetValue(obj, Convert(value, p.PropertyType, child));
        }

        /// <summary>An event attribute: the root's method of that name, which must fit the event's delegate.</summary>
        void Connect(object obj, EventInfo ev, string method, XElement e)
        {
            var methods = new List<MethodInfo>();
            for (var t = root.GetType(); t != null; t = t.BaseType)
                methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == method));
            if (methods.Count == 0)
                throw new XamlParseException($"No method {method} found on type {root.GetType().FullName}", e);
            var handler = methods.Select(m => Delegate.CreateDelegate(ev.EventHandlerType, root, m, false)).FirstOrDefault(d => d != null)
                          ?? throw new XamlParseException(
                              $"Signature (return type, parameters) of method {method} on {root.GetType().FullName} does not match the event {ev.Name} ({ev.EventHandlerType.Name})", e);
            ev.AddEventHandler(obj, handler);
        }

        static object Resource(string key, XElement e)
        {
            // Only the application's dictionary is searched. Xamarin.Forms' StaticResource also
            // looks in the resources of the element and its ancestors, so a key defined only in a
            // page's Resources fails here.
            var resources = Application.Current?.Resources;
            if (resources == null || !resources.TryGetValue(key, out var value))
                throw new XamlParseException($"StaticResource not found for key {key}", e);
            return value;
        }

        /// <summary>"{Kind args}" gives Kind (and args); anything else gives null.</summary>
        static string Markup(string value, XElement e, out string args)
        {
            args = null;
            var v = value.Trim();
            if (!v.StartsWith("{") || v.StartsWith("{}"))
                return null;
            if (!v.EndsWith("}"))
                throw new XamlParseException("Unterminated markup extension: " + value, e);
            v = v.Substring(1, v.Length - 2).Trim();
            var space = v.IndexOf(' ');
            args = space < 0 ? "" : v.Substring(space + 1);
            return space < 0 ? v : v.Substring(0, space);
        }

        static Binding ParseBinding(string args, XElement e)
        {
            var binding = new Binding();
            foreach (var part in args.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                var eq = part.IndexOf('=');
                var key = eq < 0 ? "Path" : part.Substring(0, eq).Trim();
                var value = eq < 0 ? part : part.Substring(eq + 1).Trim();
                // Only Path and Mode are read. Xamarin.Forms bindings also take Converter,
                // StringFormat, Source and other keys, which throw here.
                if (key == "Path")
                    binding.Path = value;
                else if (key == "Mode")
                    binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), value);
                else
                    throw new XamlParseException($"Binding {key} is not supported by the stand-in", e);
            }
            return binding;
        }

        /// <summary>"x:String", "Color", "local:Foo" to an XName.</summary>
        static XName TypeName(string name, XElement e)
        {
            var colon = name.IndexOf(':');
            var ns = colon < 0 ? e.GetDefaultNamespace() : e.GetNamespaceOfPrefix(name.Substring(0, colon));
            if (ns == null)
                throw new XamlParseException("Unknown xmlns prefix in " + name, e);
            return ns + name.Substring(colon + 1);
        }

        Type ResolveType(XName name, XElement e)
        {
            Type type = null;
            var ns = name.NamespaceName;
            if (ns == Xf)
                type = typeof(Element).Assembly.GetType("Xamarin.Forms." + name.LocalName);
            else if (ns == X)
                type = Type.GetType("System." + name.LocalName);
            else if (ns.StartsWith("clr-namespace:"))
            {
                var parts = ns.Substring("clr-namespace:".Length).Split(';');
                var asm = parts.Skip(1).Where(p => p.StartsWith("assembly=")).Select(p => Assembly.Load(p.Substring(9))).FirstOrDefault() ?? assembly;
                type = asm.GetType(parts[0] + "." + name.LocalName);
            }
            return type ?? throw new XamlParseException($"Type {name.LocalName} not found in xmlns {ns}", e);
        }

        static object Convert(object value, Type to, XElement e)
        {
            if (value is string s && to == typeof(Color))
                return Color.Parse(s); // bad colors throw, as in Xamarin.Forms
            if (!Conv.TryConvert(value, to, out var result))
                throw new XamlParseException($"Cannot convert \"{value}\" into {to.Name}", e);
            return result;
        }
    }
}
