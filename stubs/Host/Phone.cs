// Part of stubs/Host, the stand-in for the phone (shared/HOST.md): what a Xamarin.Forms platform
// does for the app, and no more. Start() is what a phone does when the app opens; the tests call it
// too, so they drive the very pages that the program shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AlteViaLibrary;
using Microcharts.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElvaLin.Host
{
    public class Phone
    {
        static Phone current;
        readonly Queue<AlertArguments> alerts = new Queue<AlertArguments>();
        readonly Queue<Action> mainThread = new Queue<Action>();
        SynchronizationContext mainContext;
        readonly List<Thing> things = new List<Thing>();
        readonly List<string> lines = new List<string>();
        public TextWriter Out { get; private set; }
        public App App { get; private set; }

        public static Phone Start(TextWriter output)
        {
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            if (current == null)
            {
                // Alerts that pages ask for are queued here and answered through Execute, not
                // drawn as dialogs; the handler is subscribed only once and reads current, so it
                // serves whichever Phone started last.
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName,
                    (page, alert) => current.alerts.Enqueue(alert));
            }
            current = new Phone { Out = output };
            current.mainContext = new MainThreadContext(current);
            Device.PlatformServices = new PlatformServices(current);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<INativeFont, NativeFont>();
            DependencyService.Register<IAdInterstitial, AdInterstitial>();
            current.OnMainThread(current.Open);
            return current;
        }

        /// <summary>
        /// What the phone does when the app opens.
        /// </summary>
        void Open()
        {
            App = new App();
            var navigation = (NavigationPage)App.MainPage;
            navigation.Pushed += (sender, e) =>
            {
                var stack = navigation.Navigation.NavigationStack;
                stack[stack.Count - 2].SendDisappearing();
                Appear(e.Page);
            };
            navigation.Popped += (sender, e) =>
            {
                e.Page.SendDisappearing();
                Appear(navigation.CurrentPage);
            };
            navigation.PoppedToRoot += (sender, e) =>
            {
                foreach (var page in ((PoppedToRootEventArgs)e).PoppedPages)
                {
                    page.SendDisappearing();
                }
                Appear(navigation.CurrentPage);
            };
            Appear(navigation);
            Appear(navigation.CurrentPage);
        }

        /// <summary>
        /// A page on screen has its renderer, which lets it show the alerts it has asked for.
        /// </summary>
        static void Appear(Page page)
        {
            page.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        public NavigationPage Navigation => (NavigationPage)App.MainPage;
        public Page Top => Navigation.CurrentPage;
        public AlertArguments Alert => alerts.Count > 0 ? alerts.Peek() : null;

        /// <summary>
        /// One line of input: a command, or the answer to the open alert.
        /// </summary>
        public void Execute(string line)
        {
            OnMainThread(() => Command(line.Trim()));
        }

        void Command(string line)
        {
            if (Alert != null)
            {
                Answer(line);
            }
            else if (line == "back")
            {
                if (Navigation.Navigation.NavigationStack.Count > 1)
                {
                    Navigation.PopAsync();
                }
            }
            else
            {
                Show();
                var space = line.IndexOf(' ');
                var number = space < 0 ? line : line.Substring(0, space);
                if (int.TryParse(number, out var n) && n >= 1 && n <= things.Count)
                {
                    things[n - 1].Use(space < 0 ? string.Empty : line.Substring(space + 1));
                }
                else
                {
                    Out.WriteLine("(no such command: " + line + ")");
                }
            }
        }

        void Answer(string answer)
        {
            var alert = Alert;
            var buttons = Buttons(alert);
            var chosen = answer.Length == 0 ? buttons[0]
                : buttons.FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase));
            if (chosen == null)
            {
                Out.WriteLine("(answer with one of the buttons)");
                return;
            }
            alerts.Dequeue();
            alert.SetResult(chosen == alert.Accept);
        }

        /// <summary>
        /// The alert's buttons in order; a one-button alert has only Cancel.
        /// </summary>
        static List<string> Buttons(AlertArguments alert)
        {
            return new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToList();
        }

        /// <summary>
        /// The number that the screen gives to the thing of this name, as a person reads it there.
        /// </summary>
        public int Number(string name, int nth = 1)
        {
            Show();
            var named = things.Where(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
            if (named.Count == 0)
            {
                named = things.Where(t => t.Shown.Contains(name)).ToList();
            }
            if (named.Count < nth)
            {
                throw new InvalidOperationException("No '" + name + "' on the screen:\n" + Screen());
            }
            return things.IndexOf(named[nth - 1]) + 1;
        }

        public string Screen()
        {
            Show();
            if (Alert != null)
            {
                var buttons = string.Join(" ", Buttons(Alert).Select(b => "[" + b + "]"));
                return "** " + Alert.Title + ": " + Alert.Message + " " + buttons + "\n";
            }
            return string.Join("\n", lines) + "\n";
        }

        public void Print()
        {
            Out.Write(Screen());
        }

        /// <summary>
        /// Runs work as the phone's main thread does: what the app awaits comes back to this thread,
        /// and while the page on top shows a running ActivityIndicator, the phone waits for the work
        /// that goes on elsewhere to send its result back.
        /// </summary>
        void OnMainThread(Action work)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(mainContext);
            try
            {
                work();
                Action next;
                while ((next = NextOnMainThread()) != null)
                {
                    next();
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        Action NextOnMainThread()
        {
            lock (mainThread)
            {
                while (mainThread.Count == 0 && Busy(Top))
                {
                    Monitor.Wait(mainThread);
                }
                return mainThread.Count > 0 ? mainThread.Dequeue() : null;
            }
        }

        void Post(Action action)
        {
            lock (mainThread)
            {
                mainThread.Enqueue(action);
                Monitor.PulseAll(mainThread);
            }
        }

        static bool Busy(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return false;
            }
            return element is ActivityIndicator indicator ? indicator.IsRunning
                : ((IElementController)element).LogicalChildren.Any(Busy);
        }

        void Show()
        {
            lines.Clear();
            things.Clear();
            var page = Top;
            lines.Add("== " + page.Title + " ==");
            foreach (var item in page.ToolbarItems)
            {
                AddThing(item.Text, item.Text, text => ((IMenuItemController)item).Activate());
            }
            if (page is TabbedPage tabs)
            {
                foreach (var tab in tabs.Children)
                {
                    lines.Add("-- " + tab.Title + " --");
                    Walk(tab, tab);
                }
            }
            else
            {
                Walk(page, page);
            }
        }

        void Walk(Element element, Page page)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            switch (element)
            {
                case AdMobView _:
                    lines.Add("[anuncio]");
                    return;
                case Label label when tap != null:
                    AddThing(label.Text, label.Text, text => tap.SendTapped(label));
                    return;
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        lines.Add(label.Text);
                    }
                    return;
                case Image image when tap != null:
                    var file = (image.Source as FileImageSource)?.File;
                    AddThing(file, file, text => tap.SendTapped(image));
                    return;
                case Entry entry:
                    var entryName = FieldName(page, entry) ?? entry.Placeholder;
                    AddThing(entryName, entryName + ": " + entry.Text, text => { entry.Text = text; entry.SendCompleted(); });
                    return;
                case Editor editor:
                    var editorName = FieldName(page, editor) ?? editor.Placeholder;
                    AddThing(editorName, editorName + ": " + editor.Text, text => { editor.Text = text; editor.SendCompleted(); });
                    return;
                case SearchBar search:
                    var searchName = FieldName(page, search) ?? search.Placeholder;
                    AddThing(searchName, searchName + ": " + search.Text, text => { search.Text = text; search.OnSearchButtonPressed(); });
                    return;
                case Picker picker:
                    var pickerName = picker.Title ?? FieldName(page, picker);
                    var items = picker.Items.ToList();
                    AddThing(pickerName, pickerName + ": " + picker.SelectedItem + " (" + string.Join(" | ", items) + ")",
                        text => picker.SelectedIndex = items.FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase)));
                    return;
                case DatePicker date:
                    var dateName = FieldName(page, date);
                    AddThing(dateName, dateName + ": " + date.Date.ToString("yyyy-MM-dd"), text =>
                    {
                        if (DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                        {
                            date.Date = day;
                        }
                    });
                    return;
                case Button button:
                    AddThing(button.Text, button.Text, text => button.SendClicked());
                    return;
                case ListView list:
                    var cells = list.TemplatedItems;
                    for (var row = 0; row < cells.Count; row++)
                    {
                        var cell = cells[row];
                        var index = row;
                        var shown = string.Join(" | ", Labels(((ViewCell)cell).View));
                        AddThing(shown, shown, text => list.NotifyRowTapped(index, cell));
                    }
                    return;
                case ChartView chart:
                    foreach (var entry in chart.Chart?.Entries ?? Enumerable.Empty<Microcharts.Entry>())
                    {
                        AddThing(entry.ValueLabel, entry.ValueLabel, text => { });
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child, page);
            }
        }

        static IEnumerable<string> Labels(Element element)
        {
            if (element is Label label)
            {
                return string.IsNullOrEmpty(label.Text) ? Enumerable.Empty<string>() : new[] { label.Text };
            }
            return ((IElementController)element).LogicalChildren.SelectMany(Labels);
        }

        /// <summary>
        /// The x:Name that the page gives the view, as its fields hold it.
        /// </summary>
        static string FieldName(Page page, View view)
        {
            return page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                       .FirstOrDefault(f => ReferenceEquals(f.GetValue(page), view))?.Name;
        }

        void AddThing(string name, string shown, Action<string> use)
        {
            things.Add(new Thing { Name = name, Shown = shown, Use = use });
            lines.Add("[" + things.Count + "] " + shown);
        }

        class Thing
        {
            public string Name;
            public string Shown;
            public Action<string> Use;
        }

        /// <summary>
        /// Main-thread work runs on the one thread of the loop; named font sizes are plain numbers.
        /// </summary>
        class PlatformServices : IPlatformServices
        {
            readonly Phone phone;

            public PlatformServices(Phone phone)
            {
                this.phone = phone;
            }

            /// <summary>
            /// Always false here, whereas a Xamarin.Forms platform returns true when called from a
            /// thread other than its UI thread.
            /// </summary>
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => "Host";
            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

            public void BeginInvokeOnMainThread(Action action) => phone.Post(action);
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            /// <summary>
            /// Fixed sizes that ignore the element type and useOldSizes, whereas a platform takes
            /// named sizes from the device and its font settings.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: return 16;
                    case NamedSize.Large: return 20;
                    case NamedSize.Title: case NamedSize.Header: return 24;
                    default: return 14;
                }
            }

            /// <summary>
            /// Returns an empty SizeRequest, so no view is measured, whereas a platform's renderer
            /// measures the native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
            /// <summary>
            /// Every color name gives Color.Default here.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// Empty, so the callback never runs, whereas a platform calls it at each interval
            /// until it returns false.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
            /// <summary>
            /// Empty, so the app does not quit here.
            /// </summary>
            public void QuitApplication() { }
            /// <summary>
            /// Throws, so any animation fails here, whereas a platform supplies a ticker that
            /// drives animations.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException("No animations on the host stand-in");
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        }

        class MainThreadContext : SynchronizationContext
        {
            readonly Phone phone;

            public MainThreadContext(Phone phone)
            {
                this.phone = phone;
            }

            public override void Post(SendOrPostCallback callback, object state) => phone.Post(() => callback(state));
        }

        class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// An empty dictionary, so the platform's system resources are not supplied here.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// One text unit is one unit here.
        /// </summary>
        class NativeFont : INativeFont
        {
            /// <summary>
            /// Gives the size back unchanged, with no conversion to platform units.
            /// </summary>
            public float GetNativeSize(float size) => size;
        }

        /// <summary>
        /// The ad stand-in: no ad is fetched or shown, one line says where it would be.
        /// </summary>
        class AdInterstitial : IAdInterstitial
        {
            public void ShowAd() => current.Out.WriteLine("[anuncio]");
        }
    }
}
