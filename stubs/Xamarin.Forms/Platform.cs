// Stand-in for Xamarin.Forms' Android platform (not served by any registry here): runs the app on one UI thread of its
// own, waits after each user action until the app is idle, shows the current page as text and takes typed actions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>An alert (DisplayAlert, the dialogs) waiting for the user's answer.</summary>
    public sealed class Alert
    {
        internal readonly TaskCompletionSource<bool> Result = new TaskCompletionSource<bool>();

        internal Alert(string title, string message, string accept, string cancel)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
        }

        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, where FormsApplicationActivity is an Android Activity that Android
    /// creates and drives, this stub is a plain disposable class. Constructing one starts its own
    /// UI thread and makes it the running platform. Disposing it sends Sleep to the app and stops
    /// that thread.
    /// </summary>
    public abstract class FormsApplicationActivity : IDisposable
    {
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(150), BusyQuiet = TimeSpan.FromSeconds(1), Timeout = TimeSpan.FromSeconds(60);
        static FormsApplicationActivity current;

        readonly UiContext ui = new UiContext();
        readonly List<Alert> alerts = new List<Alert>();
        Application application;

        protected FormsApplicationActivity()
        {
            current = this;
            ui.Start();
        }

        /// <summary>The running platform (DisplayAlert and Device.OpenUri go to it).</summary>
        internal static FormsApplicationActivity Platform =>
            current ?? throw new InvalidOperationException("No platform is running (FormsApplicationActivity)");

        /// <summary>
        /// Xamarin.Forms' activity overrides Activity.OnCreate, which takes a Bundle of saved
        /// state. This stub's OnCreate takes no argument and runs only when Start is called.
        /// </summary>
        protected abstract void OnCreate();

        /// <summary>
        /// On Android, the system calls OnCreate itself. In this stub nothing runs until Start,
        /// which posts OnCreate to the stub's UI thread and blocks until the app is idle,
        /// rethrowing any exception it raised. Start must therefore be called from a thread other
        /// than that UI thread.
        /// </summary>
        public void Start() => Run(OnCreate);

        /// <summary>
        /// Loading here only records the application, sets Application.Current, marks the app shown
        /// and raises Appearing on its main page. No native views or renderers are made, unlike
        /// Xamarin.Forms, which builds Android views for the page.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            application.Shown = true;
            application.MainPage?.SendAppearing();
        }

        public IList<string> OpenedUris { get; } = new List<string>();

        public Page CurrentPage => OnUi(() => Chain().LastOrDefault());

        public Alert WaitingAlert
        {
            get { lock (ui.Gate) return alerts.LastOrDefault(); }
        }

        public T OnUi<T>(Func<T> read)
        {
            var result = default(T);
            ui.Send(_ => result = read(), null);
            return result;
        }

        public T Find<T>(string name) where T : Element =>
            OnUi(() => FindElement(name) as T ?? throw new InvalidOperationException($"No {typeof(T).Name} '{name}' on {Chain().LastOrDefault()?.GetType().Name}"));

        public void Type(string name, string text) => Run(() => Ready<InputView>(name).Text = text);

        public void Tap(string name) => Run(() =>
        {
            NoAlert();
            var mdp = Chain().OfType<MasterDetailPage>().LastOrDefault();
            var e = FindElement(name);
            if (e == null && mdp?.Master != null && string.Equals(mdp.Master.Title, name, StringComparison.OrdinalIgnoreCase))
            {
                mdp.IsPresented = true;
                return;
            }
            switch (e)
            {
                case ToolbarItem t:
                    t.Activate();
                    break;
                case Button b:
                    Check(b, name).SendClicked();
                    break;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var r in Check(v, name).GestureRecognizers.OfType<TapGestureRecognizer>().ToArray())
                        r.SendTapped(v);
                    break;
                case null:
                    throw new InvalidOperationException($"Nothing named '{name}' to tap on {Chain().Last().GetType().Name}");
                default:
                    throw new InvalidOperationException($"'{name}' ({e.GetType().Name}) cannot be tapped");
            }
        });

        /// <summary>Sets the picker's SelectedIndex (-1 clears the choice).</summary>
        public void Pick(string name, int index) => Run(() =>
        {
            var picker = Ready<Picker>(name);
            if (index < -1 || index >= picker.Items.Count)
                throw new ArgumentOutOfRangeException(nameof(index), $"Picker '{name}' has {picker.Items.Count} items");
            picker.SelectedIndex = index;
        });

        public void Choose(string name, int index) => Run(() =>
        {
            var list = Ready<ListView>(name);
            var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (index < 0 || index >= items.Count)
                throw new ArgumentOutOfRangeException(nameof(index), $"List '{name}' shows {items.Count} items");
            list.SelectedItem = items[index];
        });

        public void Toggle(string name) => Run(() =>
        {
            var s = Ready<Switch>(name);
            s.IsToggled = !s.IsToggled;
        });

        /// <summary>Hardware back: cancels a waiting alert, else closes a presented menu, else pops the nav stack.</summary>
        public void Back() => Run(() =>
        {
            if (WaitingAlert != null)
            {
                Close(WaitingAlert, false);
                return;
            }
            var chain = Chain();
            var mdp = chain.OfType<MasterDetailPage>().LastOrDefault(m => m.IsPresented);
            if (mdp != null)
                mdp.IsPresented = false;
            else
                (chain.OfType<NavigationPage>().LastOrDefault(n => n.Depth > 1)
                 ?? throw new InvalidOperationException("Nothing to go back to (back would close the app)")).PopPage();
        });

        /// <summary>yes|ok = accept (the only button of a one-button alert), no = cancel, or a button's text.</summary>
        public void Answer(string answer) => Run(() =>
        {
            var alert = WaitingAlert ?? throw new InvalidOperationException("No alert is waiting");
            var a = answer.Trim();
            bool Is(string button) => button != null && string.Equals(button, a, StringComparison.OrdinalIgnoreCase);
            bool result;
            if (Is(alert.Accept))
                result = true;
            else if (Is(alert.Cancel))
                result = false;
            else if (Is("yes") || Is("ok"))
                result = alert.Accept != null;
            else if (Is("no") && alert.Cancel != null)
                result = false;
            else
                throw new ArgumentException($"The alert has no button '{answer}'");
            Close(alert, result);
        });

        /// <summary>One typed action: show | type NAME TEXT | tap NAME | pick NAME INDEX | choose NAME INDEX | toggle NAME |
        /// back | answer yes|no|ok. NAME is an x:Name or a caption (a NAME with spaces may be "quoted"). Returns Show() and
        /// the addresses this action opened.</summary>
        public string Do(string actionLine)
        {
            var opened = OpenedUris.Count;
            var line = actionLine.Trim();
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            int Index(out string name)
            {
                var last = rest.LastIndexOf(' ');
                name = last < 0 ? "" : rest.Substring(0, last).Trim().Trim('"');
                return int.TryParse(rest.Substring(last + 1), out var i) && last > 0 ? i : throw new ArgumentException($"Usage: {verb} NAME INDEX");
            }
            switch (verb)
            {
                case "show": break;
                case "type":
                    if (rest.Length == 0)
                        throw new ArgumentException("Usage: type NAME TEXT");
                    // the name is one word or "quoted"; the text is the rest of the line (it may be empty)
                    var quoted = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : -1;
                    var cut = quoted > 0 ? quoted + 1 : rest.IndexOf(' ');
                    var target = (cut < 0 ? rest : rest.Substring(0, cut)).Trim('"');
                    Type(target, cut < 0 || cut >= rest.Length ? "" : rest.Substring(cut + 1));
                    break;
                case "tap": Tap(rest.Trim('"')); break;
                case "pick": { var i = Index(out var n); Pick(n, i); break; }
                case "choose": { var i = Index(out var n); Choose(n, i); break; }
                case "toggle": Toggle(rest.Trim('"')); break;
                case "back": Back(); break;
                case "answer": Answer(rest); break;
                default: throw new ArgumentException($"Unknown action '{verb}' (show, type, tap, pick, choose, toggle, back, answer)");
            }
            return string.Join(Environment.NewLine, new[] { Show() }.Concat(OpenedUris.Skip(opened).Select(u => "opened: " + u)));
        }

        /// <summary>The page the user sees, as text.</summary>
        public string Show() => OnUi(() =>
        {
            var lines = new List<string>();
            var chain = Chain();
            var page = chain.LastOrDefault();
            if (page == null)
                return "page: (none)";
            lines.Add("page: " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\""));
            var mdp = chain.OfType<MasterDetailPage>().LastOrDefault();
            if (mdp?.Master != null)
            {
                lines.Add($"menu: {mdp.Master.Title}" + (mdp.IsPresented ? " (open)" : ""));
                if (mdp.IsPresented)
                    Render(mdp.Master, lines, "  ");
            }
            if (page.ToolbarItems.Count > 0)
                lines.Add("toolbar: " + string.Join(" | ", page.ToolbarItems.Select(t => t.Text)));
            Render(page, lines, "");
            lock (ui.Gate)
                foreach (var a in alerts)
                    lines.Add((string.IsNullOrEmpty(a.Title) ? "alert: " : $"alert \"{a.Title}\": ") + a.Message
                              + (a.Accept == null ? "" : $" [{a.Accept}]") + $" [{a.Cancel}]");
            return string.Join(Environment.NewLine, lines);
        });

        /// <summary>Ends the activity: the app sleeps (its Properties are saved, as Xamarin.Forms does), the UI thread ends.</summary>
        public void Dispose()
        {
            if (application != null && ui.Thread.IsAlive)
                OnUi(() =>
                {
                    application.SendSleep();
                    return 0;
                });
            if (current == this)
                current = null;
            ui.Stop();
        }

        /// <summary>
        /// In this stub an alert draws nothing on screen. It is only queued in alerts, and its task
        /// stays pending until Answer or Back closes it. A null cancel text becomes "OK".
        /// </summary>
        internal Task<bool> ShowAlert(string title, string message, string accept, string cancel)
        {
            var alert = new Alert(title, message, accept, cancel ?? "OK");
            lock (ui.Gate)
                alerts.Add(alert);
            return alert.Result.Task;
        }

        /// <summary>
        /// On Android, opening an address hands it to another app, such as a browser. This stub
        /// opens nothing: it only appends the address to OpenedUris, and Do reports each new one as
        /// an "opened:" line.
        /// </summary>
        internal void OpenUri(Uri uri) => OpenedUris.Add(uri.ToString());

        void Close(Alert alert, bool result)
        {
            lock (ui.Gate)
                alerts.Remove(alert);
            alert.Result.SetResult(result);
        }

        /// <summary>Runs a user action on the UI thread and waits until the app is idle: nothing queued, no async void
        /// handler running (or only those an alert holds), and no activity for a short quiet period (longer while
        /// thread-pool work runs). An exception that escaped a handler is rethrown here.</summary>
        void Run(Action action)
        {
            if (Thread.CurrentThread == ui.Thread)
                throw new InvalidOperationException("A user action cannot be made from the UI thread");
            var baseline = BusyWorkers();
            ui.Post(_ => action(), null);
            var clock = Stopwatch.StartNew();
            while (true)
            {
                Thread.Sleep(10);
                lock (ui.Gate)
                {
                    var quiet = BusyWorkers() > baseline ? BusyQuiet : Quiet;
                    if (ui.Idle(quiet) && (ui.Operations == 0 || alerts.Count > 0 && ui.Operations <= alerts.Count))
                        break;
                }
                if (clock.Elapsed > Timeout)
                    throw new TimeoutException($"The app was still busy {Timeout.TotalSeconds} s after the action");
            }
            var error = ui.TakeError();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        static int BusyWorkers()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            return max - available;
        }

        /// <summary>The pages from Application.MainPage down to the one shown (NavigationPage top, MasterDetailPage Detail).</summary>
        List<Page> Chain()
        {
            var chain = new List<Page>();
            for (var p = application?.MainPage; p != null; p = p.ShownChild)
                chain.Add(p);
            return chain;
        }

        /// <summary>The pages the user can reach now: the presented menu, then the shown page.</summary>
        IEnumerable<Page> Scope()
        {
            var chain = Chain();
            var mdp = chain.OfType<MasterDetailPage>().LastOrDefault();
            if (mdp?.IsPresented == true && mdp.Master != null)
                yield return mdp.Master;
            if (chain.Count > 0)
                yield return chain[chain.Count - 1];
        }

        /// <summary>The text the user reads on an element: a button's or label's text, an entry's placeholder, a picker's title.</summary>
        static string Caption(Element e) =>
            (e as Button)?.Text ?? (e as Label)?.Text ?? (e as InputView)?.Placeholder ?? (e as Picker)?.Title;

        /// <summary>By x:Name, then toolbar item Name/Text, then the caption (visible ones first).</summary>
        Element FindElement(string name)
        {
            var pages = Scope().ToList();
            var all = pages.SelectMany(Walk).ToList();
            bool Same(string s) => s != null && string.Equals(s.Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase);
            return all.FirstOrDefault(e => e.XName == name)
                   ?? (Element)pages.SelectMany(p => p.ToolbarItems).FirstOrDefault(t => t.Name == name || Same(t.Text))
                   ?? all.Where(e => Same(Caption(e))).OrderBy(e => Visible(e) ? 0 : 1).FirstOrDefault();
        }

        T Ready<T>(string name) where T : View
        {
            NoAlert();
            var e = FindElement(name);
            if (!(e is T view))
                throw new InvalidOperationException(e == null
                    ? $"No {typeof(T).Name} '{name}' on {Chain().Last().GetType().Name}"
                    : $"'{name}' is a {e.GetType().Name}, not a {typeof(T).Name}");
            return Check(view, name);
        }

        static T Check<T>(T view, string name) where T : View
        {
            if (!Visible(view))
                throw new InvalidOperationException($"{view.GetType().Name} '{name}' is not visible");
            if (!view.IsEnabled)
                throw new InvalidOperationException($"{view.GetType().Name} '{name}' is disabled");
            return view;
        }

        void NoAlert()
        {
            var alert = WaitingAlert;
            if (alert != null)
                throw new InvalidOperationException($"An alert is waiting (\"{alert.Title}\": {alert.Message}); answer it first");
        }

        static bool Visible(Element e)
        {
            for (; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        /// <summary>The page's elements in tree order (not the toolbar, not list rows).</summary>
        static IEnumerable<Element> Walk(Element e)
        {
            yield return e;
            foreach (var child in e.ChildElements())
                if (child is View)
                    foreach (var d in Walk(child))
                        yield return d;
        }

        static void Render(Element e, List<string> lines, string indent)
        {
            if (e is VisualElement ve && !ve.IsVisible)
                return;
            var name = (e.XName == null ? "" : " " + e.XName)
                       + (e is InputView || e is Picker ? (string.IsNullOrEmpty(Caption(e)) ? "" : $" \"{Caption(e)}\"") : "");
            string line = null;
            switch (e)
            {
                case Label l: line = $"label{name}: {l.Text}"; break;
                case Button b: line = $"button{name}: {b.Text}"; break;
                case Entry en: line = $"entry{name}: {en.Text}"; break;
                case SearchBar sb: line = $"searchbar{name}: {sb.Text}"; break;
                case Switch sw: line = $"switch{name}: " + (sw.IsToggled ? "on" : "off"); break;
                case Image im:
                    line = $"image{name}: " + (im.Source is FileImageSource f ? f.File : im.Source is StreamImageSource ? "(stream)" : "");
                    break;
                case Picker p:
                    var selected = p.SelectedIndex < 0 ? "-" : p.Items[p.SelectedIndex];
                    line = $"picker{name}: {selected} " + (p.Items.Count <= 6 ? "[" + string.Join(" | ", p.Items) + "]" : $"[{p.Items.Count} items]");
                    break;
                case ListView lv:
                    var items = lv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    lines.Add($"{indent}list{name}: {items.Count} items" + (lv.IsEnabled ? "" : " (disabled)"));
                    for (var i = 0; i < items.Count; i++)
                        lines.Add($"{indent}  [{i}] {Row(lv, items[i])}");
                    return;
            }
            if (line != null)
                lines.Add(indent + line + (e is VisualElement v && !v.IsEnabled ? " (disabled)" : ""));
            foreach (var child in e.ChildElements())
                if (child is View)
                    Render(child, lines, indent);
        }

        /// <summary>A list row: the template made for the item, its visible labels' texts joined.</summary>
        static string Row(ListView list, object item)
        {
            if (list.ItemTemplate == null)
                return item?.ToString();
            var content = list.ItemTemplate.CreateContent() as Element;
            if (content == null)
                return item?.ToString();
            content.BindingContext = item;
            var texts = Walk(content is ViewCell cell ? cell.View : content)
                .Where(x => x is Label && Visible(x) && !string.IsNullOrEmpty(((Label)x).Text)).Select(x => ((Label)x).Text).ToList();
            content.Detach();
            return string.Join(" ", texts);
        }

        /// <summary>The UI thread's SynchronizationContext: a queue run by one thread; counts async void operations.</summary>
        sealed class UiContext : SynchronizationContext
        {
            readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
            readonly Stopwatch sinceActivity = Stopwatch.StartNew();
            bool busy, stopped;
            Exception error;

            internal readonly object Gate = new object();
            internal Thread Thread { get; private set; }
            internal int Operations { get; private set; }

            internal void Start()
            {
                Thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
                Thread.Start();
            }

            internal void Stop()
            {
                lock (Gate)
                {
                    stopped = true;
                    Monitor.PulseAll(Gate);
                }
                if (Thread.CurrentThread != Thread)
                    Thread.Join(5000);
            }

            internal bool Idle(TimeSpan quiet) => queue.Count == 0 && !busy && sinceActivity.Elapsed >= quiet;

            internal Exception TakeError()
            {
                lock (Gate)
                {
                    var e = error;
                    error = null;
                    return e;
                }
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (Gate)
                {
                    queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                    sinceActivity.Restart();
                    Monitor.PulseAll(Gate);
                }
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == Thread)
                {
                    d(state);
                    return;
                }
                Exception failure = null;
                using (var done = new ManualResetEventSlim())
                {
                    Post(_ =>
                    {
                        try { d(state); }
                        catch (Exception e) { failure = e; }
                        finally { done.Set(); }
                    }, null);
                    if (!done.Wait(Timeout))
                        throw new TimeoutException("The UI thread did not answer");
                }
                if (failure != null)
                    ExceptionDispatchInfo.Capture(failure).Throw();
            }

            public override void OperationStarted()
            {
                lock (Gate)
                {
                    Operations++;
                    sinceActivity.Restart();
                }
            }

            public override void OperationCompleted()
            {
                lock (Gate)
                {
                    Operations--;
                    sinceActivity.Restart();
                }
            }

            public override SynchronizationContext CreateCopy() => this;

            void Loop()
            {
                SetSynchronizationContext(this);
                while (true)
                {
                    KeyValuePair<SendOrPostCallback, object> item;
                    lock (Gate)
                    {
                        while (queue.Count == 0 && !stopped)
                            Monitor.Wait(Gate);
                        if (stopped)
                            return;
                        item = queue.Dequeue();
                        busy = true;
                    }
                    try
                    {
                        item.Key(item.Value);
                    }
                    catch (Exception e)
                    {
                        lock (Gate)
                            error = error ?? e;
                    }
                    finally
                    {
                        lock (Gate)
                        {
                            busy = false;
                            sinceActivity.Restart();
                        }
                    }
                }
            }
        }
    }
}
