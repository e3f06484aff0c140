/*
 * Drives the app headlessly from typed commands and renders its current page as text. Do parses
 * one command, finds its target on the page on screen through Named or Tap, runs the change
 * through Ui.Run, and ends with Screen. Tap and Screen share the walk in Visible, which yields
 * visible elements with their depth and asks Describe whether each gets a line, so tap targets are
 * searched in printed order.
 */
using Acr.UserDialogs;
using Connect.Driver.Service.Dependency_Service;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Connect.Driver.Host
{
    // The platform's IUpdateApp: opens the app's store page.
    public sealed class StoreUpdateApp : IUpdateApp
    {
        public void UpdateApp()
        {
            // Launcher here only records the URI; Screen prints it as an OPENED line and then
            // drops it.
            Launcher.OpenAsync(new Uri("market://details?id=" + AppInfo.PackageName));
        }
    }

    // The phone: runs the app on the UI thread, takes the user's commands and prints the screen.
    public sealed class Phone
    {
        public Phone()
        {
            Ui = UiSynchronizationContext.Start();
            // Registered before App is built, so it is in place while the app starts.
            DependencyService.Register<IUpdateApp, StoreUpdateApp>();
            Ui.Run(() => new App().SendStart());
        }

        public UiSynchronizationContext Ui { get; }

        // The page on screen: the drawer when it is open, else the top page of the navigation.
        public Page Top
        {
            get
            {
                var page = Application.Current.MainPage;
                // An open drawer wins over the detail, and a NavigationPage gives its top page; a
                // TabbedPage comes back as itself, and Named and Screen look into its current tab.
                var drawer = page as MasterDetailPage;
                if (drawer != null)
                    page = drawer.IsPresented ? drawer.Master : drawer.Detail;
                return (page as NavigationPage)?.CurrentPage ?? page;
            }
        }

        public string Do(string line)
        {
            // At most three parts, so the last keeps its spaces: "enter note two words" gives arg
            // note and rest "two words".
            var words = line.Trim().Split(new[] { ' ' }, 3);
            var arg = words.Length > 1 ? words[1] : "";
            var rest = words.Length > 2 ? words[2] : "";
            switch (words[0])
            {
                case "show":
                    break;
                case "enter":
                    Ui.Run(() =>
                    {
                        var entry = Named<Entry>(arg);
                        // Text beyond MaxLength is cut: MaxLength 4 and "abcdef" store "abcd".
                        entry.Text = rest.Length > entry.MaxLength ? rest.Substring(0, entry.MaxLength) : rest;
                    });
                    break;
                case "tap":
                    // Joins arg and rest back, as tab does below, so targets with spaces work:
                    // "tap Sign in" looks for "Sign in".
                    Tap(words.Length > 2 ? arg + " " + rest : arg);
                    break;
                case "item":
                    Ui.Run(() => Named<ListView>(arg).Tap(int.Parse(rest)));
                    break;
                case "pick":
                    Ui.Run(() => Named<Picker>(arg).SelectedIndex = int.Parse(rest));
                    break;
                case "date":
                    Ui.Run(() => Named<DatePicker>(arg).Date = DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    break;
                case "time":
                    Ui.Run(() => Named<TimePicker>(arg).Time = TimeSpan.ParseExact(rest, "hh\\:mm\\:ss", CultureInfo.InvariantCulture));
                    break;
                case "toggle":
                    Ui.Run(() => Named<Switch>(arg).IsToggled = !Named<Switch>(arg).IsToggled);
                    break;
                case "tab":
                    // Read and cast on the calling thread: a page that is not tabbed throws
                    // InvalidCastException, and an unknown title makes First throw.
                    var tabs = (TabbedPage)Top;
                    Ui.Run(() => tabs.CurrentPage = tabs.Children.First(p => p.Title == (words.Length > 2 ? arg + " " + rest : arg)));
                    break;
                case "menu":
                    Ui.Run(() => ((MasterDetailPage)Application.Current.MainPage).IsPresented = true);
                    break;
                case "back":
                    Ui.Run(() => Top.Navigation.PopAsync());
                    break;
                case "accept":
                case "cancel":
                    // Only alerts with an Accept button are considered, since Screen answers
                    // one-button ones; the last in Alert.Open gets true for accept and false for
                    // cancel, and with none Last throws.
                    var alert = Alert.Open.Last(a => a.Accept != null);
                    Ui.Run(() => alert.Answer(words[0] == "accept"));
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
            return Screen();
        }

        T Named<T>(string name) where T : Element
        {
            // The top page, then the current tab of a TabbedPage; the null entry for any other
            // page is dropped.
            var pages = new[] { Top, (Top as TabbedPage)?.CurrentPage };
            var found = pages.Where(p => p != null).Select(p => p.FindByName<Element>(name)).FirstOrDefault(e => e != null);
            // A missing name and an element of the wrong type both throw the same message, e.g.
            // "no Entry named pin".
            if (!(found is T))
                throw new ArgumentException("no " + typeof(T).Name + " named " + name);
            return (T)found;
        }

        void Tap(string what)
        {
            // Hidden elements cannot be tapped, and the first match in screen order wins; it must
            // be a Button, an ImageButton or a view with gesture recognizers, matched by StyleId,
            // shown text or image file name.
            var target = Visible(Top, 0).Select(v => v.Key).FirstOrDefault(e =>
                (e is ClickableView || (e as Xamarin.Forms.View)?.GestureRecognizers.Count > 0)
                && (e.StyleId == what || Text(e) == what || Source(e) == what));
            if (target == null)
                throw new ArgumentException("nothing to tap named " + what);
            Ui.Run(() =>
            {
                if (target is ClickableView)
                    ((ClickableView)target).SendClicked();
                else
                    foreach (var tap in ((Xamarin.Forms.View)target).GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.Command.Execute(tap.CommandParameter);
            });
        }

        static string Text(Element e) => (e as Label)?.Text ?? (e as Button)?.Text;

        static string Source(Element e) => ((e as Image)?.Source ?? (e as ImageButton)?.Source)?.ToString();

        // The screen; a one-button alert closes once printed, and the screen is printed again after it.
        public string Screen()
        {
            Ui.WaitIdle();
            var screen = new StringBuilder();
            var top = Top;
            screen.AppendLine("== " + (string.IsNullOrEmpty(top.Title) ? top.GetType().Name : top.Title) + " ==");
            var tabs = top as TabbedPage;
            if (tabs != null)
                screen.AppendLine("Tabs: " + string.Join(" ", tabs.Children.Select(p => p == tabs.CurrentPage ? "[" + p.Title + "]" : p.Title)));
            foreach (var line in Visible(top, 0))
                screen.AppendLine(new string(' ', line.Value * 2) + Describe(line.Key));
            // ShowLoading without a title stores "", which still prints a LOADING line.
            if (UserDialogs.Instance.LoadingText != null)
                screen.AppendLine("LOADING " + UserDialogs.Instance.LoadingText);
            // Same lock as Launcher.OpenAsync; clearing after printing shows each address once.
            lock (Launcher.Opened)
            {
                foreach (var address in Launcher.Opened)
                    screen.AppendLine("OPENED " + address);
                Launcher.Opened.Clear();
            }
            var closed = false;
            foreach (var alert in Alert.Open)
            {
                // One-button alerts have no Accept; they print their Cancel text and are answered
                // false here.
                screen.AppendLine("ALERT " + alert.Title + " | " + alert.Message + " | " + (alert.Accept == null ? alert.Cancel : alert.Accept + " / " + alert.Cancel));
                if (alert.Accept == null)
                {
                    alert.Answer(false);
                    closed = true;
                }
            }
            // After closing one-button alerts, the screen behind them is appended, repeating until
            // a pass closes none.
            return closed ? screen + Screen() : screen.ToString();
        }

        // The visible elements under a page, with their depth; a list's header and rows go under it.
        static IEnumerable<KeyValuePair<Element, int>> Visible(Element element, int depth)
        {
            var visual = element as VisualElement;
            if (element == null || (visual != null && !visual.IsVisible))
                yield break;
            var shown = Describe(element) != null;
            // Only described non-page elements print and add depth, so an unnamed StackLayout is
            // transparent and its children keep its depth.
            if (shown && !(element is Page))
                yield return new KeyValuePair<Element, int>(element, depth);
            var inner = shown && !(element is Page) ? depth + 1 : depth;
            var children = new List<Element>();
            if (element is Page)
                children.Add(NavigationPage.GetTitleView(element));
            if (element is TabbedPage)
                children.Add(((TabbedPage)element).CurrentPage);
            if (element is ContentPage)
                children.Add(((ContentPage)element).Content);
            if (element is ContentView)
                children.Add(((ContentView)element).Content);
            if (element is Layout<Xamarin.Forms.View>)
                children.AddRange(((Layout<Xamarin.Forms.View>)element).Children);
            if (element is ListView)
                children.Add(((ListView)element).Header as Element);
            foreach (var child in children)
                foreach (var line in Visible(child, inner))
                    yield return line;
            var list = element as ItemsView;
            if (list == null)
                yield break;
            var rows = list.Rows();
            // Each row gets a "[i]" label at the list's inner depth and its view one deeper: a
            // ListView at depth 1 gives "[0]" at 2 and row elements from 3. Rows builds the row
            // views afresh on each walk.
            for (int i = 0; i < rows.Count; i++)
            {
                yield return new KeyValuePair<Element, int>(new Label { Text = "[" + i + "]" }, inner);
                foreach (var line in Visible(rows[i].Value, inner + 1))
                    yield return line;
            }
        }

        // What an element shows, or null for a plain container.
        static string Describe(Element e)
        {
            var name = e.StyleId == null ? "" : " " + e.StyleId;
            if (e is Label)
                return string.IsNullOrEmpty(((Label)e).Text) && e.StyleId == null ? null : "Label" + name + " \"" + ((Label)e).Text + "\"";
            if (e is Entry)
                return "Entry" + name + " \"" + ((Entry)e).Text + "\" (" + ((Entry)e).Placeholder + ")";
            if (e is Button || e is ImageButton || e is Image)
                return e.GetType().Name + name + (e is Button ? " \"" + Text(e) + "\"" : " [" + Source(e) + "]");
            if (e is Picker)
            {
                var picker = (Picker)e;
                var items = picker.ItemsSource?.Cast<object>().Select(picker.Display) ?? new string[0];
                // The selected item via Display, or Title when none is selected, then every item:
                // Picker fuel "Diesel" of [Petrol | Diesel].
                return "Picker" + name + " \"" + (picker.SelectedItem == null ? picker.Title : picker.Display(picker.SelectedItem)) + "\" of [" + string.Join(" | ", items) + "]";
            }
            if (e is DatePicker)
                return "DatePicker" + name + " " + ((DatePicker)e).Date.ToString("yyyy-MM-dd");
            if (e is TimePicker)
                return "TimePicker" + name + " " + ((TimePicker)e).Time;
            if (e is Switch)
                return "Switch" + name + (((Switch)e).IsToggled ? " on" : " off");
            if (e is ItemsView)
                return e.GetType().Name + name;
            // Other elements print only with a StyleId; pages always give null.
            return e.StyleId == null || e is Page ? null : e.GetType().Name + name;
        }
    }
}
