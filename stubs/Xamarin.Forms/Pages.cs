// Stand-in for Xamarin.Forms (not served by any registry here): pages, navigation, Appearing/Disappearing,
// DisplayAlert (answered by the platform), Application with Resources and Properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
    }

    public class Page : VisualElement
    {
        readonly List<Page> pendingPushes = new List<Page>();
        bool appeared;

        public Page()
        {
            ToolbarItems = new ChildList<ToolbarItem>(this);
            Navigation = new NavigationProxy(this);
        }

        public string Title { get; set; }

        public FileImageSource Icon { get; set; }

        public IList<ToolbarItem> ToolbarItems { get; }

        public INavigation Navigation { get; }

        internal bool Appeared => appeared;

        public Task DisplayAlert(string title, string message, string cancel) =>
            FormsApplicationActivity.Platform.ShowAlert(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (string.IsNullOrEmpty(cancel))
                throw new ArgumentNullException(nameof(cancel));
            return FormsApplicationActivity.Platform.ShowAlert(title, message, accept, cancel);
        }

        protected virtual void OnAppearing() { }

        protected virtual void OnDisappearing() { }

        /// <summary>The page shown inside this one (a NavigationPage's top, a MasterDetailPage's Detail).</summary>
        internal virtual Page ShownChild => null;

        internal override IEnumerable<Element> ChildElements() => ToolbarItems;

        internal void SendAppearing()
        {
            if (appeared)
                return;
            appeared = true;
            OnAppearing();
            ShownChild?.SendAppearing();
        }

        internal void SendDisappearing()
        {
            if (!appeared)
                return;
            appeared = false;
            ShownChild?.SendDisappearing();
            OnDisappearing();
        }

        /// <summary>The NavigationPage this page navigates in: itself or the nearest one above it.</summary>
        NavigationPage Nav()
        {
            for (Element e = this; e != null; e = e.Parent)
                if (e is NavigationPage n)
                    return n;
            return null;
        }

        /// <summary>Pushes made before the page was inside a NavigationPage are done now (Xamarin.Forms' NavigationProxy).</summary>
        internal void PushPending()
        {
            var pending = pendingPushes.ToArray();
            pendingPushes.Clear();
            foreach (var page in pending)
                Push(page);
        }

        void Push(Page page)
        {
            var nav = Nav();
            if (nav == null)
                pendingPushes.Add(page);
            else
                nav.PushPage(page);
        }

        sealed class NavigationProxy : INavigation
        {
            readonly Page owner;

            internal NavigationProxy(Page owner) => this.owner = owner;

            public Task PushAsync(Page page)
            {
                owner.Push(page);
                return Task.CompletedTask;
            }

            public Task<Page> PopAsync()
            {
                var nav = owner.Nav() ?? throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
                return Task.FromResult(nav.PopPage());
            }
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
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

    public class NavigationPage : Page
    {
        readonly List<Page> stack = new List<Page>();

        public NavigationPage() { }

        public NavigationPage(Page root) => PushPage(root);

        public Page CurrentPage => stack.Count == 0 ? null : stack[stack.Count - 1];

        internal int Depth => stack.Count;

        internal override Page ShownChild => CurrentPage;

        internal override IEnumerable<Element> ChildElements() => base.ChildElements().Concat(stack);

        internal void PushPage(Page page)
        {
            var old = CurrentPage;
            stack.Add(page);
            page.Parent = this;
            if (Appeared)
            {
                old?.SendDisappearing();
                page.SendAppearing();
            }
            page.PushPending();
        }

        internal Page PopPage()
        {
            if (stack.Count <= 1)
                return null;
            var top = CurrentPage;
            stack.RemoveAt(stack.Count - 1);
            if (Appeared)
            {
                top.SendDisappearing();
                CurrentPage.SendAppearing();
            }
            top.Parent = null;
            return top;
        }
    }

    public class MasterDetailPage : Page
    {
        Page master, detail;

        public Page Master
        {
            get => master;
            set
            {
                master = value;
                // This stub does no Title check; Xamarin.Forms throws InvalidOperationException
                // when the Master page's Title is null.
                value.Parent = this;
            }
        }

        public Page Detail
        {
            get => detail;
            set
            {
                var old = detail;
                detail = value;
                value.Parent = this;
                if (Appeared)
                {
                    old?.SendDisappearing();
                    value.SendAppearing();
                }
            }
        }

        public bool IsPresented { get; set; }

        internal override Page ShownChild => detail;

        internal override IEnumerable<Element> ChildElements() => base.ChildElements().Concat(new[] { master, detail });
    }

    public sealed class ResourceDictionary : Dictionary<string, object> { }

    public class Application : Element
    {
        Page mainPage;
        ResourceDictionary resources;
        IDictionary<string, object> properties;

        public Application() => Current = this;

        public static Application Current { get; set; }

        /// <summary>True once the platform shows the app (LoadApplication).</summary>
        internal bool Shown { get; set; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                var old = mainPage;
                mainPage = value;
                // This stub accepts null; Xamarin.Forms throws ArgumentNullException when MainPage
                // is set to null.
                if (value != null)
                    value.Parent = this;
                if (Shown)
                {
                    old?.SendDisappearing();
                    value?.SendAppearing();
                }
            }
        }

        public ResourceDictionary Resources
        {
            get => resources ?? (resources = new ResourceDictionary());
            set => resources = value;
        }

        public IDictionary<string, object> Properties => properties ?? (properties = PropertyStore.Load());

        public Task SavePropertiesAsync()
        {
            PropertyStore.Save(Properties);
            return Task.CompletedTask;
        }

        /// <summary>The app goes to sleep (the activity ends): Xamarin.Forms saves the Properties then.</summary>
        internal void SendSleep()
        {
            if (properties != null)
                PropertyStore.Save(properties);
        }

        internal override IEnumerable<Element> ChildElements() => new[] { mainPage };
    }

    /// <summary>Application.Properties in a file of the data folder. Strings are stored; an entry whose value cannot be
    /// stored (an Image, say) fails the whole save, as Xamarin.Forms' serializer does: the file stays as it was.</summary>
    static class PropertyStore
    {
        static readonly object gate = new object();

        static string File => Forms.DataFolder == null ? null : Path.Combine(Forms.DataFolder, "PropertyStore.forms");

        internal static IDictionary<string, object> Load()
        {
            var properties = new Dictionary<string, object>();
            lock (gate)
                if (File != null && System.IO.File.Exists(File))
                    foreach (var p in XDocument.Load(File).Root.Elements("p"))
                        properties[(string)p.Attribute("key")] = p.Value;
            return properties;
        }

        internal static void Save(IDictionary<string, object> properties)
        {
            // In this stub, any value that is not a string skips the save, and Load gives back
            // only strings. Xamarin.Forms' serializer also stores numbers, booleans and other
            // primitive values.
            if (File == null || properties.Values.Any(v => !(v is string)))
                return;
            var doc = new XElement("properties",
                properties.Select(p => new XElement("p", new XAttribute("key", p.Key), (string)p.Value)));
            lock (gate)
            {
                doc.Save(File + ".tmp");
                System.IO.File.Copy(File + ".tmp", File, true);
                System.IO.File.Delete(File + ".tmp");
            }
        }
    }
}
