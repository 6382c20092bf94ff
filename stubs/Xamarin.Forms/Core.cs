// Stand-in for Xamarin.Forms (not served by any registry here): Element with BindingContext and bindings, Color,
// ImageSource, Command, DependencyService, the event args and attributes the app uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>Base of everything in the tree: parent, inherited BindingContext, bindings.</summary>
    public abstract class Element
    {
        Element parent;
        object context;
        bool ownContext;
        List<BindingExpression> bindings;

        /// <summary>The x:Name given in XAML (null if none).</summary>
        internal string XName;

        public Element Parent
        {
            get => parent;
            internal set
            {
                parent = value;
                if (!ownContext)
                    ContextChanged();
            }
        }

        public object BindingContext
        {
            get => ownContext ? context : parent?.BindingContext;
            set
            {
                context = value;
                ownContext = true;
                ContextChanged();
            }
        }

        /// <summary>The elements below this one (content, children, toolbar items, gesture recognizers).</summary>
        internal virtual IEnumerable<Element> ChildElements() => Enumerable.Empty<Element>();

        /// <summary>Properties that bind two-way when the binding says no mode, as in Xamarin.Forms.</summary>
        internal virtual bool TwoWayByDefault(string property) => false;

        internal void ContextChanged()
        {
            var c = BindingContext;
            if (bindings != null)
                foreach (var b in bindings.ToArray())
                    b.Apply(c);
            foreach (var child in ChildElements().ToArray())
                if (child != null && !child.ownContext)
                    child.ContextChanged();
        }

        internal void SetBinding(PropertyInfo property, Binding binding)
        {
            (bindings ?? (bindings = new List<BindingExpression>())).RemoveAll(b => b.Property == property);
            var expression = new BindingExpression(this, property, binding);
            bindings.Add(expression);
            expression.Apply(BindingContext);
        }

        /// <summary>Drops the source subscriptions of this element and everything below (a list row thrown away).</summary>
        internal void Detach()
        {
            if (bindings != null)
                foreach (var b in bindings)
                    b.Detach();
            foreach (var child in ChildElements())
                child?.Detach();
        }

        /// <summary>Sets a field; when the value really changes, pushes two-way bindings to their source and returns true
        /// (the caller raises its event after that, as Xamarin.Forms does).</summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            if (bindings != null)
                foreach (var b in bindings.ToArray())
                    if (b.Property.Name == name)
                        b.Push();
            return true;
        }
    }

    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public string Path { get; set; }

        /// <summary>The value at the path on the source (null when the path does not resolve).</summary>
        internal object Evaluate(object source)
        {
            foreach (var part in BindingExpression.Split(Path))
            {
                var p = source == null ? null : Reflect.Prop(source.GetType(), part);
                source = p?.GetValue(source);
            }
            return source;
        }
    }

    /// <summary>One binding of a target property to a (dotted) path on the BindingContext.</summary>
    sealed class BindingExpression
    {
        readonly Element target;
        readonly string[] parts;
        readonly bool toTarget, toSource, follow;
        readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> subscriptions =
            new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        object leaf;
        PropertyInfo leafProperty;
        bool applying, pushing;

        internal BindingExpression(Element target, PropertyInfo property, Binding binding)
        {
            this.target = target;
            Property = property;
            parts = Split(binding.Path);
            var mode = binding.Mode == BindingMode.Default
                ? (target.TwoWayByDefault(property.Name) ? BindingMode.TwoWay : BindingMode.OneWay)
                : binding.Mode;
            toTarget = mode != BindingMode.OneWayToSource;
            toSource = mode == BindingMode.TwoWay || mode == BindingMode.OneWayToSource;
            follow = mode != BindingMode.OneTime;
        }

        internal PropertyInfo Property { get; }

        internal static string[] Split(string path) =>
            string.IsNullOrWhiteSpace(path) || path.Trim() == "." ? new string[0] : path.Trim().Split('.');

        internal void Apply(object context)
        {
            Detach();
            leaf = null;
            leafProperty = null;
            if (context == null)
                return;
            if (parts.Length == 0)
            {
                if (toTarget)
                    SetTarget(context);
                return;
            }
            var obj = context;
            for (var i = 0; i < parts.Length; i++)
            {
                var name = parts[i];
                if (follow && obj is INotifyPropertyChanged source)
                {
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (!pushing && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name))
                            Apply(target.BindingContext);
                    };
                    source.PropertyChanged += handler;
                    subscriptions.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(source, handler));
                }
                var p = Reflect.Prop(obj.GetType(), name);
                if (p == null || !p.CanRead)
                    return; // a missing source property is ignored, as Xamarin.Forms does (it logs a warning)
                if (i == parts.Length - 1)
                {
                    leaf = obj;
                    leafProperty = p;
                    break;
                }
                obj = p.GetValue(obj);
                if (obj == null)
                    return;
            }
            if (toTarget)
                SetTarget(leafProperty.GetValue(leaf));
        }

        void SetTarget(object value)
        {
            if (!Conv.TryConvert(value, Property.PropertyType, out var converted))
                return;
            applying = true;
            try { Property.SetValue(target, converted); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { applying = false; }
        }

        /// <summary>The target changed: a two-way binding writes it to the source (a value that does not convert is not written).</summary>
        internal void Push()
        {
            if (!toSource || applying || leafProperty == null || !leafProperty.CanWrite)
                return;
            if (!Conv.TryConvert(Property.GetValue(target), leafProperty.PropertyType, out var converted))
                return;
            pushing = true;
            try { leafProperty.SetValue(leaf, converted); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { pushing = false; }
        }

        internal void Detach()
        {
            foreach (var s in subscriptions)
                s.Key.PropertyChanged -= s.Value;
            subscriptions.Clear();
        }
    }

    static class Reflect
    {
        /// <summary>The most derived public instance property of that name (new-shadowed ones included).</summary>
        internal static PropertyInfo Prop(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var p = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (p != null)
                    return p;
            }
            return null;
        }
    }

    /// <summary>Value conversion for bindings and XAML attributes (invariant culture).</summary>
    static class Conv
    {
        internal static bool TryConvert(object value, Type to, out object result)
        {
            result = null;
            var underlying = Nullable.GetUnderlyingType(to);
            if (value == null)
                return !to.IsValueType || underlying != null;
            to = underlying ?? to;
            if (to.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            var inv = CultureInfo.InvariantCulture;
            try
            {
                if (to == typeof(string))
                {
                    result = value is IFormattable f ? f.ToString(null, inv) : value.ToString();
                    return true;
                }
                if (value is string s)
                {
                    if (to == typeof(Color))
                        result = Color.Parse(s);
                    else if (to.IsEnum)
                        result = Enum.Parse(to, s.Trim(), true);
                    else if (typeof(IConvertible).IsAssignableFrom(to) && s.Trim().Length > 0)
                        result = System.Convert.ChangeType(s, to, inv);
                    if (result != null)
                        return true;
                }
                var op = Implicit(to, value.GetType());
                if (op != null)
                {
                    result = op.Invoke(null, new[] { value });
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(to))
                {
                    result = System.Convert.ChangeType(value, to, inv);
                    return true;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
            }
            return false;
        }

        static MethodInfo Implicit(Type to, Type from) =>
            to.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(from.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && to.IsAssignableFrom(m.ReturnType)
                                     && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
    }

    /// <summary>A collection of child elements: adding sets the child's Parent.</summary>
    sealed class ChildList<T> : Collection<T>
    {
        readonly Element owner;

        internal ChildList(Element owner) => this.owner = owner;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (item is Element e)
                e.Parent = owner;
        }

        protected override void SetItem(int index, T item)
        {
            if (this[index] is Element old)
                old.Parent = null;
            base.SetItem(index, item);
            if (item is Element e)
                e.Parent = owner;
        }

        protected override void RemoveItem(int index)
        {
            if (this[index] is Element old)
                old.Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                if (item is Element old)
                    old.Parent = null;
            base.ClearItems();
        }
    }

    public struct Color
    {
        readonly double r, g, b, a;

        Color(double r, double g, double b, double a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Only these six named colors exist in this stub, so Parse rejects names such as Green
        /// that Xamarin.Forms accepts.
        /// </summary>
        public static readonly Color Default = new Color(-1, -1, -1, -1);
        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color White = new Color(1, 1, 1);
        public static readonly Color Red = new Color(1, 0, 0);
        public static readonly Color Blue = new Color(0, 0, 1);

        /// <summary>#RGB, #ARGB, #RRGGBB or #AARRGGBB.</summary>
        public static Color FromHex(string hex)
        {
            var h = hex.Trim().TrimStart('#');
            if (h.Length == 3 || h.Length == 4)
                h = string.Concat(h.Select(c => new string(c, 2)));
            if (h.Length == 6)
                h = "FF" + h;
            // Throws here on a bad length, whereas Xamarin.Forms' FromHex returns Color.Default.
            if (h.Length != 8)
                throw new FormatException("Not a hex color: " + hex);
            Func<int, double> part = i => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber) / 255.0;
            return new Color(part(2), part(4), part(6), part(0));
        }

        /// <summary>A XAML color: hex or a named color.</summary>
        internal static Color Parse(string s)
        {
            s = s.Trim();
            if (s.StartsWith("#"))
                return FromHex(s);
            var field = typeof(Color).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field == null)
                throw new FormatException("Unknown color: " + s);
            return (Color)field.GetValue(null);
        }
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = stream };

        /// <summary>
        /// Every string becomes a file source here, whereas Xamarin.Forms turns an absolute
        /// non-file URI into a UriImageSource.
        /// </summary>
        public static implicit operator ImageSource(string source) => FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public static implicit operator FileImageSource(string file) => (FileImageSource)FromFile(file);
    }

    public sealed class StreamImageSource : ImageSource
    {
        public Func<Stream> Stream { get; set; }
    }

    public sealed class Command : ICommand
    {
        readonly Action<object> execute;

        public Command(Action execute) : this(_ => execute()) { }

        /// <summary>
        /// There is no null check here, unlike Xamarin.Forms, which throws ArgumentNullException
        /// for a null execute.
        /// </summary>
        public Command(Action<object> execute) => this.execute = execute;

        /// <summary>
        /// CanExecute is fixed at true and CanExecuteChanged never fires in this stub.
        /// Xamarin.Forms' Command can take a canExecute function and raise the event through
        /// ChangeCanExecute.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter);
    }

    /// <summary>The platform services the head registers; Get returns null when nothing is registered.</summary>
    public static class DependencyService
    {
        static readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static void Register<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            lock (factories)
            {
                instances.Remove(typeof(TInterface));
                factories[typeof(TInterface)] = () => Activator.CreateInstance(typeof(TImplementation));
            }
        }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            lock (factories)
            {
                factories.Remove(typeof(T));
                instances[typeof(T)] = instance;
            }
        }

        /// <summary>
        /// Only registered types are found here, whereas Xamarin.Forms also searches assemblies for
        /// Dependency attributes before giving null.
        /// </summary>
        public static T Get<T>() where T : class
        {
            lock (factories)
            {
                if (!instances.TryGetValue(typeof(T), out var instance) && factories.TryGetValue(typeof(T), out var create))
                    instances[typeof(T)] = instance = create();
                return (T)instance;
            }
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) => SelectedItem = selectedItem;

        public object SelectedItem { get; }
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value) => Value = value;

        public bool Value { get; }
    }

    public enum ScrollToPosition { MakeVisible, Start, Center, End }

    /// <summary>Which property XAML child elements fill (Content, Children, View).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    sealed class ContentPropertyAttribute : Attribute
    {
        internal ContentPropertyAttribute(string name) => Name = name;

        internal string Name { get; }
    }
}

namespace Xamarin.Forms.Internals
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }
}
