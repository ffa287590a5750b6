// Stand-in for Prism.Forms (navigation): written from the app's calls; not the real package.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }

        IEnumerable<string> Keys { get; }

        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        bool TryGetValue<T>(string key, out T value);

        T GetValue<T>(string key);
    }

    public class NavigationParameters : INavigationParameters
    {
        // A list, not a dictionary: a key given twice (query and caller) must not throw; the first one wins on reads.
        readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public NavigationParameters()
        {
        }

        internal NavigationParameters(string query)
        {
            foreach (var pair in (query ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                Add(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : null);
            }
        }

        public int Count => _entries.Count;

        public IEnumerable<string> Keys => _entries.Select(e => e.Key);

        // A missing key reads as null: callers read optional keys without ContainsKey.
        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries.Where(e => e.Key == key && (e.Value == null || e.Value is T)))
            {
                value = entry.Value is T t ? t : default;
                return true;
            }
            value = default;
            return false;
        }

        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    internal class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);

        Task<INavigationResult> NavigateAsync(Uri uri);

        Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters);

        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
    }

    /// <summary>
    /// Navigation over plain Xamarin.Forms pages. "/A/B" replaces the main page; "A/B" goes on from this service's page
    /// (or the page shown, for the application's service); "../A" replaces that page. A NavigationPage takes the pages after it
    /// as pushes, a FlyoutPage (or MasterDetailPage) takes the next one as Detail; with neither around, pages are pushed modally.
    /// </summary>
    internal class PageNavigationService : INavigationService
    {
        readonly UnityContainerExtension _registry;
        readonly Application _app;
        readonly Page _page;

        // Set while GoBack pops, so OnSystemBack leaves the callbacks to GoBack.
        static bool _popping;

        internal PageNavigationService(UnityContainerExtension registry, Application app, Page page)
        {
            _registry = registry;
            _app = app;
            _page = page;
        }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) =>
            Run(() => Navigate(name, parameters ?? new NavigationParameters()));

        public Task<INavigationResult> NavigateAsync(Uri uri) => NavigateAsync(uri, null);

        // On Unix "/A/B" without a UriKind parses as file:///A/B: any absolute URI counts as its path, i.e. absolute navigation.
        public Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters) =>
            NavigateAsync(uri.IsAbsoluteUri ? Uri.UnescapeDataString(uri.AbsolutePath) + uri.Query : uri.OriginalString, parameters);

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) =>
            Run(() => GoBack(parameters ?? new NavigationParameters()));

        // Like Prism, failures come back in the result (which the app never reads), so say them on stderr.
        static async Task<INavigationResult> Run(Func<Task> navigation)
        {
            try
            {
                await navigation();
                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Prism navigation failed: " + e);
                return new NavigationResult { Exception = e };
            }
        }

        async Task Navigate(string path, INavigationParameters parameters)
        {
            var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var up = segments.TakeWhile(s => s == "..").Count();
            var left = Shown();
            var basePage = _page ?? left;
            var absolute = path.StartsWith("/") || basePage == null;

            // Every page is made before any is shown. Each gets its own query and the caller's
            // parameters, so a page in the middle of a deep link (AgreementDetailsPage under the
            // discussion board) sees what it is opened with.
            var created = new List<(Page Page, INavigationParameters Parameters)>();
            for (var i = up; i < segments.Length; i++)
            {
                var parts = segments[i].Split(new[] { '?' }, 2);
                var segmentParameters = new NavigationParameters(parts.Length > 1 ? parts[1] : null);
                foreach (var pair in parameters)
                {
                    segmentParameters.Add(pair.Key, pair.Value);
                }
                created.Add((Create(parts[0], segmentParameters), segmentParameters));
            }
            if (created.Count == 0)
            {
                throw new ArgumentException("Nothing to navigate to in '" + path + "'.");
            }

            if (left != null)
            {
                Send<INavigatedAware>(left, a => a.OnNavigatedFrom(parameters));
            }
            var removed = new List<Page>();
            var given = new List<Page>();
            NavigationPage navigation = null;
            Page target;
            var next = 0;
            if (absolute)
            {
                while (_app.MainPage != null && _app.MainPage.Navigation.ModalStack.Count > 0)
                {
                    removed.Add(await _app.MainPage.Navigation.PopModalAsync(false));
                }
                removed.Add(_app.MainPage);
                // A FlyoutPage must have its Detail before it is shown; a plain first page must be shown before modals go on it.
                if (!IsHolder(created[0].Page))
                {
                    _app.MainPage = created[0].Page;
                }
                target = Next(created[0].Page, null);
                next = 1;
            }
            else
            {
                target = Holder(basePage);
                if (up > 0)
                {
                    navigation = Enclosing(basePage, out var entry);
                    if (navigation != null)
                    {
                        // Removed only after the new pages are pushed, so even a root page can be replaced.
                        var stack = navigation.Navigation.NavigationStack.ToList();
                        var index = stack.IndexOf(entry);
                        given.AddRange(stack.Skip(Math.Max(0, index - up + 1)).Take(Math.Min(up, index + 1)));
                    }
                    else if (_app.MainPage.Navigation.ModalStack.Count > 0)
                    {
                        removed.Add(await _app.MainPage.Navigation.PopModalAsync(false));
                        target = Holder(Shown());
                    }
                }
            }
            for (var i = next; i < created.Count; i++)
            {
                removed.Add(await Place(target, created[i].Page));
                target = Next(created[i].Page, target);
            }
            if (absolute && _app.MainPage != created[0].Page)
            {
                _app.MainPage = created[0].Page;
            }
            foreach (var page in given)
            {
                navigation.Navigation.RemovePage(page);
                removed.Add(page);
            }

            foreach (var (page, pageParameters) in created)
            {
                Send<INavigatedAware>(page, a => a.OnNavigatedTo(pageParameters));
            }
            foreach (var page in removed)
            {
                Destroy(page);
            }
        }

        async Task GoBack(INavigationParameters parameters)
        {
            var navigation = Enclosing(_page ?? Shown(), out _);
            Page popped;
            if (navigation != null && navigation.Navigation.NavigationStack.Count > 1)
            {
                _popping = true;
                try
                {
                    popped = await navigation.PopAsync(false);
                }
                finally
                {
                    _popping = false;
                }
            }
            else if (_app.MainPage != null && _app.MainPage.Navigation.ModalStack.Count > 0)
            {
                popped = await _app.MainPage.Navigation.PopModalAsync(false);
            }
            else
            {
                throw new InvalidOperationException("There is no page to go back to.");
            }
            Send<INavigatedAware>(popped, a => a.OnNavigatedFrom(parameters));
            Send<INavigatedAware>(Shown(), a => a.OnNavigatedTo(parameters));
            Destroy(popped);
        }

        Page Create(string name, INavigationParameters parameters)
        {
            var type = _registry.ViewFor(name) ?? throw new InvalidOperationException("No page is registered for navigation as '" + name + "'.");
            // Unity takes the longest constructor, which for NavigationPage would be (Page root) with a made-up Page.
            var page = (Page)(type.Assembly == typeof(Page).Assembly ? Activator.CreateInstance(type) : _registry.Resolve(type));
            foreach (var part in Parts(page))
            {
                ViewModelLocator.Autowire(part);
            }
            if (page is TabbedPage tabs && parameters["selectedTab"] is string tab)
            {
                tabs.CurrentPage = tabs.Children.FirstOrDefault(c => _registry.NameOf(c.GetType()) == tab) ?? tabs.CurrentPage;
            }
            if (page is NavigationPage navigation)
            {
                navigation.Popped += OnSystemBack;
            }
            Send<IInitialize>(page, i => i.Initialize(parameters));
            return page;
        }

        // The hardware back button pops a NavigationPage by itself: give the pages the callbacks a GoBack would.
        void OnSystemBack(object sender, NavigationEventArgs e)
        {
            if (_popping)
            {
                return;
            }
            var none = new NavigationParameters();
            Send<INavigatedAware>(e.Page, a => a.OnNavigatedFrom(none));
            Send<INavigatedAware>(Shown(), a => a.OnNavigatedTo(none));
            Destroy(e.Page);
        }

        async Task<Page> Place(Page target, Page page)
        {
            switch (target)
            {
                case NavigationPage navigation:
                    await navigation.PushAsync(page, false);
                    return null;
                case FlyoutPage flyout:
                    var oldDetail = flyout.Detail;
                    flyout.Detail = page;
                    flyout.IsPresented = false;
                    return oldDetail;
                default:
                    await _app.MainPage.Navigation.PushModalAsync(page, false);
                    return null;
            }
        }

        // Where the page after this one goes: into it if it holds pages, else on the navigation page in use (null: modal).
        static Page Next(Page page, Page target) => IsHolder(page) ? page : target as NavigationPage;

        // MasterDetailPage derives from FlyoutPage in Xamarin.Forms 5, so FlyoutPage covers both.
        static bool IsHolder(Page page) => page is NavigationPage || page is FlyoutPage;

        static Page Holder(Page page) => IsHolder(page) ? page : Enclosing(page, out _);

        static NavigationPage Enclosing(Page page, out Page entry)
        {
            entry = page;
            while (entry?.Parent is Page parent)
            {
                if (parent is NavigationPage navigation)
                {
                    return navigation;
                }
                entry = parent;
            }
            return null;
        }

        // The page the user sees, stopping at a TabbedPage (its tabs share its callbacks).
        Page Shown()
        {
            var page = _app.MainPage;
            if (page == null)
            {
                return null;
            }
            var modals = page.Navigation.ModalStack;
            page = modals.Count > 0 ? modals[modals.Count - 1] : page;
            while (true)
            {
                var inner = page is NavigationPage n ? n.CurrentPage
                    : page is FlyoutPage f ? f.Detail
                    : null;
                if (inner == null)
                {
                    return page;
                }
                page = inner;
            }
        }

        // A page with the pages its XAML gave it (tabs, the master/flyout pane); these share its navigation callbacks.
        static List<Page> Parts(Page page)
        {
            var parts = new List<Page> { page };
            if (page is TabbedPage tabs)
            {
                parts.AddRange(tabs.Children);
            }
            else if (page is FlyoutPage flyout && flyout.Flyout != null)
            {
                parts.Add(flyout.Flyout);
            }
            return parts;
        }

        // Calls the page and its view model. A binding context inherited from the parent (a tab's, a NavigationPage's) is the
        // parent's view model, which gets its own call.
        static void Send<T>(Page page, Action<T> call)
        {
            var done = new List<object>();
            foreach (var part in Parts(page))
            {
                var own = ReferenceEquals(part.BindingContext, (part.Parent as BindableObject)?.BindingContext) ? null : part.BindingContext;
                foreach (var target in new[] { part, own })
                {
                    if (target is T aware && !done.Any(d => ReferenceEquals(d, target)))
                    {
                        done.Add(target);
                        call(aware);
                    }
                }
            }
        }

        // Destroys a page and everything it holds, innermost first.
        static void Destroy(Page page)
        {
            if (page == null)
            {
                return;
            }
            var held = page is NavigationPage n ? n.Navigation.NavigationStack.Reverse()
                : page is FlyoutPage f ? new[] { f.Detail }
                : Enumerable.Empty<Page>();
            foreach (var inner in held.ToList())
            {
                Destroy(inner);
            }
            Send<IDestructible>(page, d => d.Destroy());
        }
    }
}
