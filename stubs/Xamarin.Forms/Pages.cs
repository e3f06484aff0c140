// Stand-in for Xamarin.Forms: pages, navigation, the application, alerts and DependencyService.
// "On screen" is worked out from Application.MainPage; a page that becomes on screen gets OnAppearing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task PopToRootAsync();
    }

    // Navigation through the enclosing NavigationPage, looked up when it is used.
    sealed class NavigationProxy : INavigation
    {
        readonly Page page;

        public NavigationProxy(Page page)
        {
            this.page = page;
        }

        NavigationPage Owner
        {
            get
            {
                Element e = page;
                while (e != null && !(e is NavigationPage))
                    e = e.Parent;
                return (NavigationPage)e;
            }
        }

        /// <summary>
        /// When no NavigationPage encloses the page, Owner is null and these calls throw
        /// NullReferenceException, whereas Xamarin.Forms throws InvalidOperationException for
        /// PushAsync outside a NavigationPage.
        /// </summary>
        public Task PushAsync(Page page) => Owner.PushAsync(page);
        public Task<Page> PopAsync() => Owner.PopAsync();
        public Task PopToRootAsync() => Owner.PopToRootAsync();
    }

    public sealed class Alert
    {
        static readonly List<Alert> open = new List<Alert>();
        readonly TaskCompletionSource<bool> answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public string Title { get; private set; }
        public string Message { get; private set; }
        public string Accept { get; private set; }
        public string Cancel { get; private set; }

        public static IList<Alert> Open
        {
            get
            {
                lock (open)
                    return open.ToList();
            }
        }

        internal static Task<bool> Show(string title, string message, string accept, string cancel)
        {
            var alert = new Alert { Title = title, Message = message, Accept = accept, Cancel = cancel };
            lock (open)
                open.Add(alert);
            return alert.answer.Task;
        }

        // The user's answer: true for Accept, false for Cancel (the only button of a one-button alert).
        public void Answer(bool accept)
        {
            lock (open)
                open.Remove(this);
            answer.TrySetResult(accept);
        }
    }

    public class Page : VisualElement
    {
        public Page()
        {
            Navigation = new NavigationProxy(this);
        }

        public string Title { get { return Get<string>(null); } set { Set(value); } }
        public ImageSource IconImageSource { get { return Get<ImageSource>(null); } set { Set(value); } }
        public INavigation Navigation { get; }

        internal override IEnumerable<Element> LogicalChildren => new[] { NavigationPage.GetTitleView(this) };

        /// <summary>
        /// Unlike Xamarin.Forms, no dialog is shown: the alert sits in Alert.Open and its task
        /// completes only when Answer is called on it.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel) => Alert.Show(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) => Alert.Show(title, message, accept, cancel);

        protected virtual void OnAppearing()
        {
        }

        internal void SendAppearing()
        {
            foreach (var element in new[] { this }.Concat(Descendants()).OfType<VisualElement>())
                element.Layout();
            OnAppearing();
        }

        // The pages on screen under this one, outermost first.
        internal virtual IEnumerable<Page> OnScreen() => new[] { this };
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public View Content
        {
            get { return Get<View>(null); }
            set
            {
                Set(value);
                Adopt(value);
            }
        }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Content });
    }

    [ContentProperty("Children")]
    public class TabbedPage : Page
    {
        public TabbedPage()
        {
            Children = new ElementList<Page>(this, page => CurrentPage = CurrentPage ?? page);
        }

        public event EventHandler CurrentPageChanged;

        public IList<Page> Children { get; }

        public Page CurrentPage
        {
            get { return Get<Page>(null); }
            set
            {
                if (Set(value))
                {
                    CurrentPageChanged?.Invoke(this, EventArgs.Empty);
                    Application.Refresh();
                }
            }
        }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Children);

        internal override IEnumerable<Page> OnScreen() => base.OnScreen().Concat(CurrentPage?.OnScreen() ?? new Page[0]);
    }

    public class MasterDetailPage : Page
    {
        public Page Master
        {
            get { return Get<Page>(null); }
            set
            {
                Set(value);
                Adopt(value);
            }
        }

        public Page Detail
        {
            get { return Get<Page>(null); }
            set
            {
                Set(value);
                Adopt(value);
                Application.Refresh();
            }
        }

        public bool IsPresented
        {
            get { return Get(false); }
            set
            {
                Set(value);
                Application.Refresh();
            }
        }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Master, Detail });

        internal override IEnumerable<Page> OnScreen()
        {
            var pages = base.OnScreen().Concat(Detail?.OnScreen() ?? new Page[0]);
            return IsPresented ? pages.Concat(Master.OnScreen()) : pages;
        }
    }

    public class NavigationPage : Page
    {
        readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page root)
        {
            stack.Add(root);
            Adopt(root);
        }

        public Page CurrentPage => stack.LastOrDefault();

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(stack);

        internal override IEnumerable<Page> OnScreen() => base.OnScreen().Concat(CurrentPage?.OnScreen() ?? new Page[0]);

        public Task PushAsync(Page page)
        {
            stack.Add(page);
            Adopt(page);
            Application.Refresh();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            var page = CurrentPage;
            // With only the root left, the stack is unchanged and the root page is returned,
            // whereas Xamarin.Forms returns null from PopAsync at the root.
            if (stack.Count > 1)
                stack.Remove(page);
            Application.Refresh();
            return Task.FromResult(page);
        }

        public Task PopToRootAsync()
        {
            stack.RemoveRange(1, stack.Count - 1);
            Application.Refresh();
            return Task.CompletedTask;
        }

        public static void SetTitleView(BindableObject page, View view)
        {
            page.values["NavigationPage.TitleView"] = view;
            (page as Element)?.Adopt(view);
        }

        public static View GetTitleView(BindableObject page)
        {
            object view;
            return page.values.TryGetValue("NavigationPage.TitleView", out view) ? (View)view : null;
        }

        public static void SetHasNavigationBar(BindableObject page, bool value) => page.values["NavigationPage.HasNavigationBar"] = value;

        public static bool GetHasNavigationBar(BindableObject page)
        {
            object value;
            return !page.values.TryGetValue("NavigationPage.HasNavigationBar", out value) || (bool)value;
        }
    }

    public class Application : Element
    {
        static List<Page> shown = new List<Page>();

        public Application()
        {
            Current = this;
            shown = new List<Page>();
        }

        public static Application Current { get; set; }

        public Page MainPage
        {
            get { return Get<Page>(null); }
            set
            {
                Set(value);
                Adopt(value);
                Refresh();
            }
        }

        protected virtual void OnStart()
        {
        }

        // What the platform does once the app is created.
        public void SendStart() => OnStart();

        // Sends OnAppearing to the pages newly on screen.
        internal static void Refresh()
        {
            var now = Current?.MainPage?.OnScreen().ToList() ?? new List<Page>();
            var before = shown;
            shown = now;
            foreach (var page in now.Except(before))
                page.SendAppearing();
        }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> types = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            types[typeof(T)] = typeof(TImpl);
            instances.Remove(typeof(T));
        }

        /// <summary>
        /// Only types passed to Register are found, and an unregistered T gives null; unlike
        /// Xamarin.Forms, this stub does not scan assemblies for the Dependency attribute.
        /// </summary>
        public static T Get<T>() where T : class
        {
            object instance;
            Type type;
            if (!instances.TryGetValue(typeof(T), out instance) && types.TryGetValue(typeof(T), out type))
                instances[typeof(T)] = instance = Activator.CreateInstance(type);
            return (T)instance;
        }
    }
}
