// Stand-in for Xamarin.Forms (not served by any registry here): the views and layouts the app's pages use.
// No renderer: layout and look that no code reads are not kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>
    /// Plain classes shaped like the Xamarin.Forms views and layouts, with no renderer behind them.
    /// Each container sets the Parent of what it holds and lists it through ChildElements. Views
    /// that take two-way bindings name that property through TwoWayByDefault. Events fire only when
    /// code sets a property or calls the internal SendTapped, SendClicked or Activate methods,
    /// whereas Xamarin.Forms raises them from user input through its renderers.
    /// </summary>
    public abstract class VisualElement : Element
    {
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public Color BackgroundColor { get; set; } = Color.Default;
        public double HeightRequest { get; set; } = -1;
        public double WidthRequest { get; set; } = -1;
    }

    public interface IGestureRecognizer { }

    public abstract class GestureRecognizer : Element, IGestureRecognizer { }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public ICommand Command { get; set; }
        public event EventHandler Tapped;

        /// <summary>
        /// Xamarin.Forms runs the Command with CommandParameter only when CanExecute allows it, and
        /// passes that parameter in TappedEventArgs. This stub has no CommandParameter, skips the
        /// CanExecute check, and sends null and EventArgs.Empty.
        /// </summary>
        internal void SendTapped(View view)
        {
            Command?.Execute(null);
            Tapped?.Invoke(view, EventArgs.Empty);
        }
    }

    public abstract class View : VisualElement
    {
        protected View() => GestureRecognizers = new ChildList<IGestureRecognizer>(this);

        public IList<IGestureRecognizer> GestureRecognizers { get; }

        internal override IEnumerable<Element> ChildElements() => GestureRecognizers.Cast<Element>();
    }

    public abstract class Layout : View { }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout() => Children = new ChildList<T>(this);

        public IList<T> Children { get; }

        internal override IEnumerable<Element> ChildElements() => base.ChildElements().Concat(Children);
    }

    public class StackLayout : Layout<View> { }

    public class Grid : Layout<View> { }

    public class AbsoluteLayout : Layout<View> { }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        View content;

        public View Content
        {
            get => content;
            set
            {
                content = value;
                if (value != null)
                    value.Parent = this;
            }
        }

        /// <summary>
        /// Returns a finished task without scrolling, unlike Xamarin.Forms, which moves the view to
        /// the element.
        /// </summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => Task.CompletedTask;

        internal override IEnumerable<Element> ChildElements() => base.ChildElements().Concat(new[] { content });
    }

    [ContentProperty("Content")]
    public class Frame : Layout
    {
        View content;

        public View Content
        {
            get => content;
            set
            {
                content = value;
                if (value != null)
                    value.Parent = this;
            }
        }

        internal override IEnumerable<Element> ChildElements() => base.ChildElements().Concat(new[] { content });
    }

    public class BoxView : View { }

    public class Label : View
    {
        public string Text { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public event EventHandler Clicked;

        /// <summary>
        /// Raises only Clicked. This stub has no Command, which Xamarin.Forms' Button also executes
        /// on a click.
        /// </summary>
        internal void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Entry and SearchBar: Text (two-way by default) and TextChanged, raised after the binding pushed.</summary>
    public abstract class InputView : View
    {
        string text;

        public string Text
        {
            get => text;
            set
            {
                var old = text;
                if (Set(ref text, value))
                    TextChanged?.Invoke(this, new TextChangedEventArgs(old, value));
            }
        }

        public string Placeholder { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        internal override bool TwoWayByDefault(string property) => property == nameof(Text);
    }

    public class Entry : InputView { }

    public class SearchBar : InputView { }

    public class Switch : View
    {
        bool isToggled;

        public bool IsToggled
        {
            get => isToggled;
            set
            {
                if (Set(ref isToggled, value))
                    Toggled?.Invoke(this, new ToggledEventArgs(value));
            }
        }

        public event EventHandler<ToggledEventArgs> Toggled;

        internal override bool TwoWayByDefault(string property) => property == nameof(IsToggled);
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    /// <summary>Items (strings) or ItemsSource (followed through INotifyCollectionChanged, shown by ItemDisplayBinding);
    /// SelectedIndex and SelectedItem follow each other as in Xamarin.Forms.</summary>
    public class Picker : View
    {
        readonly ObservableCollection<string> items = new ObservableCollection<string>();
        IList itemsSource;
        BindingBase itemDisplayBinding;
        int selectedIndex = -1;
        object selectedItem;
        bool rebuilding;

        public Picker()
        {
            items.CollectionChanged += (s, e) =>
            {
                if (!rebuilding)
                    ItemsChanged(false);
            };
        }

        public string Title { get; set; }

        public IList<string> Items => items;

        public IList ItemsSource
        {
            get => itemsSource;
            set
            {
                var old = itemsSource;
                if (!Set(ref itemsSource, value))
                    return;
                if (old is INotifyCollectionChanged o)
                    o.CollectionChanged -= SourceChanged;
                if (value is INotifyCollectionChanged n)
                    n.CollectionChanged += SourceChanged;
                Rebuild();
                ItemsChanged(true);
            }
        }

        public BindingBase ItemDisplayBinding
        {
            get => itemDisplayBinding;
            set
            {
                itemDisplayBinding = value;
                Rebuild();
            }
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (!Set(ref selectedIndex, Math.Max(-1, Math.Min(value, items.Count - 1))))
                    return;
                UpdateSelectedItem();
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Set(ref selectedItem, value))
                    SelectedIndex = itemsSource != null ? itemsSource.IndexOf(value) : value is string s ? items.IndexOf(s) : -1;
            }
        }

        public event EventHandler SelectedIndexChanged;

        internal override bool TwoWayByDefault(string property) => property == nameof(SelectedItem) || property == nameof(SelectedIndex);

        void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
            ItemsChanged(e.Action == NotifyCollectionChangedAction.Reset);
        }

        void Rebuild()
        {
            if (itemsSource == null)
                return;
            rebuilding = true;
            items.Clear();
            foreach (var item in itemsSource)
                items.Add(Display(item));
            rebuilding = false;
        }

        // After the items changed: a reset (or a new source) clears the selection, as Xamarin.Forms' clearing of its
        // Items does; otherwise the index is kept in range and the selected item follows it.
        void ItemsChanged(bool reset)
        {
            SelectedIndex = reset ? -1 : selectedIndex;
            UpdateSelectedItem();
        }

        void UpdateSelectedItem() =>
            SelectedItem = selectedIndex < 0 ? null : itemsSource != null ? itemsSource[selectedIndex] : items[selectedIndex];

        string Display(object item) =>
            (itemDisplayBinding is Binding b ? b.Evaluate(item) : item)?.ToString() ?? "";
    }

    public class ListView : View
    {
        object selectedItem;

        public IEnumerable ItemsSource { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Set(ref selectedItem, value))
                    ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
    }

    /// <summary>Makes the content of one list row; the XAML loader gives it the template's elements.</summary>
    public class DataTemplate
    {
        readonly Func<object> load;

        public DataTemplate(Func<object> loadTemplate) => load = loadTemplate;

        public object CreateContent() => load();
    }

    public abstract class Cell : Element { }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View view;

        public View View
        {
            get => view;
            set
            {
                view = value;
                if (value != null)
                    value.Parent = this;
            }
        }

        internal override IEnumerable<Element> ChildElements() => new[] { view };
    }

    public class ToolbarItem : Element
    {
        public string Text { get; set; }
        public string Name { get; set; }
        public event EventHandler Clicked;

        /// <summary>
        /// Raises only Clicked. Xamarin.Forms' ToolbarItem also executes its Command, which this
        /// stub lacks.
        /// </summary>
        internal void Activate() => Clicked?.Invoke(this, EventArgs.Empty);
    }
}
