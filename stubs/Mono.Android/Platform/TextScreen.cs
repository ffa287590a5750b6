// Stand-in for Android's renderer and touch screen (Xamarin.Forms.Platform.Android host): written
// from Xamarin.Forms 5's public API; not the real platform. It prints the visible
// page as text and plays the user's taps and typing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class TextScreen
    {
        private static readonly object Subscriber = new object();
        private static readonly List<object> Dialogs = new List<object>();
        private static readonly List<string> Notes = new List<string>();
        private static readonly ConditionalWeakTable<object, Dictionary<object, Element>> ItemViews = new ConditionalWeakTable<object, Dictionary<object, Element>>();
        private static readonly ConditionalWeakTable<Cell, object> AppearedCells = new ConditionalWeakTable<Cell, object>();
        private static List<Page> appeared = new List<Page>();
        private static global::Android.App.Activity activity;
        private static string loading;
        private static bool subscribed;

        /// <summary>How long a command may keep the app busy before the screen is printed anyway.</summary>
        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        public static string Help =>
            "commands: type <name> <text> | tap <name> [n] | item <list> <n> | pick <name> <n|text> | date <name> <yyyy-mm-dd>\n" +
            "          drag <name> <dx,dy>... | pull <list> | answer <button|text> | back | menu | link <uri> | push k=v... | pushopen k=v...\n" +
            "          sleep | resume | show | quit\n";

        /// <summary>Reads commands from input and prints the screen after each, until quit or end of input.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            output.Write(Execute("show"));
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length > 0)
                {
                    output.Write(Execute(line));
                    output.Flush();
                }
            }
        }

        /// <summary>Runs one command on the main thread, waits until the app is idle, and answers the printed screen.</summary>
        public static string Execute(string command)
        {
            var text = new StringBuilder();
            try
            {
                Do(command.Trim());
            }
            catch (Exception e)
            {
                text.AppendLine("! " + e.Message);
            }
            // The app's own failures surface while its queued work runs; the screen reports them and goes on.
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    if (!MainLooper.RunUntilIdle(Timeout))
                    {
                        text.AppendLine("(still busy)");
                    }
                    break;
                }
                catch (Exception e) when (attempt < 20)
                {
                    text.AppendLine("! app error: " + (e.InnerException ?? e).Message);
                }
            }
            return text.Append(Print()).ToString();
        }

        /// <summary>A line shown once on the next print (a toast, an opened address).</summary>
        internal static void Note(string note)
        {
            lock (Notes)
            {
                Notes.Add(note);
            }
        }

        internal static void Attach(global::Android.App.Activity host)
        {
            activity = host;
            Dialogs.Clear();
            appeared = new List<Page>();
            loading = null;
            MainLooper.WaitingForUser = () => Dialogs.Count > 0;
            MainLooper.Render = Render;
            if (subscribed)
            {
                return;
            }
            subscribed = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) => Dialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, args) => Dialogs.Add(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, (page, args) => Dialogs.Add(args));
            MessagingCenter.Subscribe<object, string>(Subscriber, "Acr.UserDialogs.Toast", (sender, message) => Note("toast: " + message));
            MessagingCenter.Subscribe<object, string>(Subscriber, "Acr.UserDialogs.ShowLoading", (sender, title) => loading = title ?? "");
            MessagingCenter.Subscribe<object>(Subscriber, "Acr.UserDialogs.HideLoading", sender => loading = null);
        }

        #region The renderer's part

        /// <summary>
        /// What a renderer does once a frame: pages on screen are "platform enabled" (so their
        /// pending alerts are sent) and get Appearing; pages that left the screen get Disappearing.
        /// </summary>
        private static void Render()
        {
            var root = Root();
            var pages = new List<Page>();
            if (root != null)
            {
                Collect(root, pages);
            }
            foreach (var page in appeared.Where(p => !pages.Contains(p)).Reverse())
            {
                page.SendDisappearing();
            }
            foreach (var page in pages)
            {
                page.IsPlatformEnabled = true;
                page.SendAppearing();
                // A carousel's renderer makes CurrentItem the item at Position once the items are there.
                foreach (var carousel in page.Descendants().OfType<CarouselView>())
                {
                    var items = Items(carousel.ItemsSource);
                    if (carousel.Position >= 0 && carousel.Position < items.Count && !Equals(carousel.CurrentItem, items[carousel.Position]))
                    {
                        carousel.CurrentItem = items[carousel.Position];
                    }
                }
            }
            appeared = pages;
        }

        private static Page Root()
        {
            var mainPage = Application.Current?.MainPage;
            return mainPage?.Navigation.ModalStack.LastOrDefault() ?? mainPage;
        }

        private static void Collect(Page page, List<Page> pages)
        {
            pages.Add(page);
            switch (page)
            {
                case NavigationPage navigation when navigation.CurrentPage != null:
                    Collect(navigation.CurrentPage, pages);
                    break;
                case FlyoutPage flyout:
                    if (flyout.Flyout != null)
                    {
                        Collect(flyout.Flyout, pages);
                    }
                    if (flyout.Detail != null)
                    {
                        Collect(flyout.Detail, pages);
                    }
                    break;
                case TabbedPage tabbed when tabbed.CurrentPage != null:
                    Collect(tabbed.CurrentPage, pages);
                    break;
                case CarouselPage carousel when carousel.CurrentPage != null:
                    Collect(carousel.CurrentPage, pages);
                    break;
            }
        }

        #endregion

        #region Printing

        private class Target
        {
            public Element Element;
            public string Kind;
            public string Name;
            public string Text;
            public int Row;
        }

        private class Walk
        {
            public readonly List<string> Lines = new List<string>();
            public readonly List<Target> Targets = new List<Target>();
            public readonly Dictionary<object, string> FieldNames = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            public Page Page;
            public int InItem;
        }

        private static string Print()
        {
            var walk = Look();
            var text = new StringBuilder();
            foreach (var line in walk.Lines)
            {
                text.AppendLine(line);
            }
            foreach (var dialog in Dialogs)
            {
                text.AppendLine(DescribeDialog(dialog));
            }
            if (loading != null)
            {
                text.AppendLine("(loading " + loading + ")");
            }
            lock (Notes)
            {
                foreach (var note in Notes)
                {
                    text.AppendLine("(" + note + ")");
                }
                Notes.Clear();
            }
            return text.AppendLine().ToString();
        }

        /// <summary>Walks the visible page: its lines to print and what can be tapped or typed in.</summary>
        private static Walk Look()
        {
            var walk = new Walk();
            var page = Root();
            if (page == null)
            {
                walk.Lines.Add("== (no page)");
                return walk;
            }
            var bar = new List<string>();
            while (true)
            {
                foreach (var item in page.ToolbarItems)
                {
                    walk.Targets.Add(new Target { Element = item, Kind = "toolbar", Text = item.Text });
                    bar.Add("[toolbar " + item.Text + "]");
                }
                if (page is NavigationPage navigation && navigation.CurrentPage != null)
                {
                    page = navigation.CurrentPage;
                }
                else if (page is FlyoutPage flyout && (flyout.IsPresented ? flyout.Flyout : flyout.Detail) != null)
                {
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                }
                else if (page is TabbedPage tabbed && tabbed.CurrentPage != null)
                {
                    foreach (var tab in tabbed.Children)
                    {
                        walk.Targets.Add(new Target { Element = tab, Kind = "tab", Text = tab.Title });
                        var badge = Plugin.Badge.Abstractions.TabBadge.GetBadgeText(tab);
                        var label = "[tab " + tab.Title + (string.IsNullOrEmpty(badge) ? "" : " (" + badge + ")") + "]";
                        bar.Add(tab == tabbed.CurrentPage ? "*" + label + "*" : label);
                    }
                    page = tabbed.CurrentPage;
                }
                else if (page is CarouselPage carousel && carousel.CurrentPage != null)
                {
                    page = carousel.CurrentPage;
                }
                else
                {
                    break;
                }
            }
            walk.Page = page;
            walk.Lines.Add("== " + page.GetType().Name + " \"" + page.Title + "\"" + (page.IsBusy ? " (busy)" : ""));
            if (bar.Count > 0)
            {
                walk.Lines.Add(string.Join(" ", bar));
            }
            Describe(page, walk, walk.Lines);
            return walk;
        }

        private static void Describe(Element element, Walk walk, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            LearnFieldNames(element, walk);
            var name = NameOf(element, walk);
            void Add(string kind, string text, string line)
            {
                walk.Targets.Add(new Target { Element = element, Kind = kind, Name = name, Text = text });
                lines.Add(line);
            }
            if (element is View view && IsTappable(view) && !(element is Button) && !(element is ImageButton))
            {
                var inner = new List<string>();
                if (element is Label)
                {
                    inner.Add(LabelText((Label)element));
                }
                DescribeChildren(element, walk, inner);
                var text = string.Join(" ", inner.Where(l => !l.StartsWith("[")));
                if (name == null && inner.All(string.IsNullOrWhiteSpace))
                {
                    // Nothing to call it by (an indicator dot): noise on the screen.
                    return;
                }
                if (inner.Any(l => l.StartsWith("[")))
                {
                    Add("tap", text, Tag("tap", name ?? text));
                    lines.AddRange(inner);
                }
                else
                {
                    Add("tap", text, (Tag("tap", name) + " " + text).TrimEnd());
                }
                return;
            }
            switch (element)
            {
                case Label label:
                    var labelText = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(labelText))
                    {
                        lines.Add(labelText);
                    }
                    return;
                case Button button:
                    Add("button", button.Text, Tag("button", name) + " " + button.Text);
                    return;
                case ImageButton _:
                    Add("button", null, Tag("button", name));
                    return;
                case Entry entry:
                    Add("entry", entry.Placeholder, Tag("entry", name ?? entry.Placeholder) + " \"" + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text) + "\"");
                    AddError(entry, lines);
                    return;
                case Editor editor:
                    Add("entry", editor.Placeholder, Tag("editor", name ?? editor.Placeholder) + " \"" + editor.Text + "\"");
                    return;
                case SearchBar search:
                    Add("entry", search.Placeholder, Tag("search", name ?? search.Placeholder) + " \"" + search.Text + "\"");
                    return;
                case Switch toggle:
                    Add("switch", null, Tag("switch", name) + " " + (toggle.IsToggled ? "on" : "off"));
                    return;
                case CheckBox check:
                    Add("switch", null, Tag("check", name) + " " + (check.IsChecked ? "on" : "off"));
                    return;
                case Picker picker:
                    var choices = picker.Items.Take(8).Select((c, i) => (i + 1) + " " + c);
                    Add("pick", picker.Title, Tag("picker", name ?? picker.Title) + " " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-")
                        + " (" + string.Join(", ", choices) + (picker.Items.Count > 8 ? ", …" : "") + ")");
                    AddError(picker, lines);
                    return;
                case DatePicker date:
                    Add("date", null, Tag("date", name) + " " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    return;
                case Image image when walk.InItem > 0:
                    // In an item the picture is often all there is (a carousel page), so say which one.
                    lines.Add(Tag("image", image.Source is FileImageSource file ? file.File : (image.Source as UriImageSource)?.Uri?.ToString()));
                    return;
                case Xamarin.Forms.GoogleMaps.Map map:
                    // No map is drawn: its pins, each at its position.
                    Add("map", null, Tag("map", name) + " " + string.Join(", ", map.Pins.Select(p =>
                        p.Label + " (" + p.Position.Latitude.ToString(CultureInfo.InvariantCulture) + ", " + p.Position.Longitude.ToString(CultureInfo.InvariantCulture) + ")")));
                    return;
                case View pad when pad.GestureRecognizers.OfType<PanGestureRecognizer>().Any():
                    Add("drag", null, Tag("drag", name));
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        lines.Add("(busy)");
                    }
                    return;
                case CarouselView carousel:
                    var carouselItems = Items(carousel.ItemsSource);
                    var position = Math.Min(carousel.Position, carouselItems.Count - 1);
                    var current = position < 0 ? "" : ItemLine(Realise(carousel, carouselItems[position], carousel.ItemTemplate), walk);
                    Add("carousel", null, Tag("carousel", name) + " " + (position + 1) + "/" + carouselItems.Count + ": " + current);
                    return;
                case ListView list:
                    Add("list", null, Tag("list", name) + " " + list.TemplatedItems.Count + " items");
                    if (((IListViewController)list).HeaderElement is Element header)
                    {
                        Describe(header, walk, lines);
                    }
                    var number = 0;
                    // Every cell of the list is printed, and each gets Appearing the first time it
                    // is printed, whether or not it would fit on the screen. This is unlike
                    // Android's ListView, which makes only the rows in view and reaches the others
                    // as they scroll in.
                    foreach (var cell in list.TemplatedItems)
                    {
                        if (!AppearedCells.TryGetValue(cell, out _))
                        {
                            AppearedCells.Add(cell, null);
                            cell.SendAppearing();
                        }
                        AddRow(list, number, ItemLine(cell, walk), walk, lines);
                        number++;
                    }
                    if (((IListViewController)list).FooterElement is Element footer)
                    {
                        Describe(footer, walk, lines);
                    }
                    return;
                case ItemsView items:
                    DescribeList(element, name, Items(items.ItemsSource), items.ItemTemplate, walk, lines);
                    if (items.ItemsSource == null || !items.ItemsSource.Cast<object>().Any())
                    {
                        if (items.EmptyView is string empty)
                        {
                            lines.Add(empty);
                        }
                        else if (items.EmptyView is View emptyView)
                        {
                            Describe(emptyView, walk, lines);
                        }
                    }
                    return;
            }
            if (element is View && !IsForms(element.GetType()))
            {
                // A list of another stand-in that is no ListView: realised from its usual properties.
                var source = Property<IEnumerable>(element, "FlowItemsSource") ?? Property<IEnumerable>(element, "ItemsSource");
                var template = Property<DataTemplate>(element, "FlowColumnTemplate") ?? Property<DataTemplate>(element, "ItemTemplate");
                if (source != null && template != null)
                {
                    DescribeList(element, name, Items(source), template, walk, lines);
                    return;
                }
            }
            DescribeChildren(element, walk, lines);
        }

        private static void DescribeChildren(Element element, Walk walk, List<string> lines)
        {
            IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
            if (element is Grid)
            {
                children = children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c)).ToList();
            }
            foreach (var child in children.ToList())
            {
                Describe(child, walk, lines);
            }
        }

        private static void DescribeList(Element list, string name, List<object> items, DataTemplate template, Walk walk, List<string> lines)
        {
            walk.Targets.Add(new Target { Element = list, Kind = "list", Name = name });
            lines.Add(Tag("list", name) + " " + items.Count + " items");
            // Every item's view is made at once here and kept, unlike the RecyclerView behind an
            // Android CollectionView, which makes views only for the items in view and reuses them
            // as it scrolls.
            for (var i = 0; i < items.Count; i++)
            {
                AddRow(list, i, ItemLine(Realise(list, items[i], template), walk), walk, lines);
            }
        }

        /// <summary>A list's row, printed and tappable by its text as "item list n" taps it.</summary>
        private static void AddRow(Element list, int index, string line, Walk walk, List<string> lines)
        {
            walk.Targets.Add(new Target { Element = list, Kind = "row", Text = line, Row = index });
            lines.Add("  " + (index + 1) + ". " + line);
        }

        /// <summary>One list item on one line: its texts and controls joined by " | ".</summary>
        private static string ItemLine(Element item, Walk walk)
        {
            var inner = new List<string>();
            walk.InItem++;
            switch (item)
            {
                case TextCell text:
                    inner.Add(text.Text);
                    if (!string.IsNullOrEmpty(text.Detail))
                    {
                        inner.Add(text.Detail);
                    }
                    break;
                case ViewCell cell when cell.View != null:
                    LearnFieldNames(cell, walk);
                    Describe(cell.View, walk, inner);
                    break;
                case null:
                    break;
                default:
                    Describe(item, walk, inner);
                    break;
            }
            walk.InItem--;
            return string.Join(" | ", inner);
        }

        /// <summary>
        /// The view of one item, made from the item template the first time and kept while the
        /// item stays in the list, as a list renderer does.
        /// </summary>
        private static Element Realise(Element list, object item, DataTemplate template)
        {
            var views = ItemViews.GetOrCreateValue(list);
            if (item == null)
            {
                return null;
            }
            if (views.TryGetValue(item, out var known))
            {
                return known;
            }
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, list);
            }
            var content = template?.CreateContent() as Element;
            var element = content ?? new Label { Text = item.ToString() };
            element.BindingContext = item;
            if (list is ItemsView itemsView)
            {
                itemsView.AddLogicalChild(element);
            }
            else
            {
                element.Parent = list;
            }
            if (element is Cell cell)
            {
                cell.SendAppearing();
            }
            views[item] = element;
            return element;
        }

        private static string Tag(string kind, string name) => "[" + kind + (string.IsNullOrEmpty(name) ? "" : " " + name) + "]";

        private static string LabelText(Label label) =>
            label.Text ?? (label.FormattedText == null ? null : string.Concat(label.FormattedText.Spans.Select(s => s.Text)));

        private static List<object> Items(IEnumerable source) => source?.Cast<object>().ToList() ?? new List<object>();

        private static bool IsTappable(View view) =>
            view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || TappedBehavior(view) != null;

        private static Behavior TappedBehavior(View view) => view.Behaviors.FirstOrDefault(b => b.GetType().Name == "ViewTappedButtonBehavior");

        private static bool IsForms(Type type) => type.Assembly == typeof(View).Assembly;

        private static T Property<T>(object target, string name)
        {
            // The first match is the most derived one, so a property hidden with "new" is no ambiguity.
            var property = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == name);
            return property != null && property.GetIndexParameters().Length == 0 && property.GetValue(target) is T value ? value : default(T);
        }

        /// <summary>The value of a bindable property an app control declares (the stand-in can't name its type), or null.</summary>
        /// <summary>
        /// The Droid head's renderers show an app entry's or picker's ErrorText while its
        /// IsBorderErrorVisible is on.
        /// </summary>
        private static void AddError(BindableObject view, List<string> lines)
        {
            if (BindableValue(view, "IsBorderErrorVisible") is true && BindableValue(view, "ErrorText") is string error && error.Length > 0)
            {
                lines.Add("  ! " + error);
            }
        }

        private static object BindableValue(BindableObject target, string name)
        {
            var field = target.GetType().GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return field?.GetValue(null) is BindableProperty property ? target.GetValue(property) : null;
        }

        /// <summary>x:Name: XAML sets it as StyleId; for views built in C#, the field that holds it.</summary>
        private static string NameOf(Element element, Walk walk)
        {
            if (!string.IsNullOrEmpty(element.StyleId))
            {
                return element.StyleId;
            }
            return walk.FieldNames.TryGetValue(element, out var name) ? name.TrimStart('_') : null;
        }

        private static void LearnFieldNames(Element owner, Walk walk)
        {
            for (var type = owner.GetType(); type != null && !IsForms(type) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(owner) is Element value && value != owner && !walk.FieldNames.ContainsKey(value))
                    {
                        walk.FieldNames[value] = field.Name;
                    }
                }
            }
        }

        private static string DescribeDialog(object dialog)
        {
            string Button(string text) => string.IsNullOrEmpty(text) ? "" : " [" + text + "]";
            switch (dialog)
            {
                case AlertArguments alert:
                    return "!! alert \"" + alert.Title + "\": " + alert.Message + Button(alert.Accept) + Button(alert.Cancel);
                case ActionSheetArguments sheet:
                    return "!! sheet \"" + sheet.Title + "\":" + string.Concat(sheet.Buttons.Select(Button)) + Button(sheet.Destruction) + Button(sheet.Cancel);
                case PromptArguments prompt:
                    return "!! prompt \"" + prompt.Title + "\": " + prompt.Message + (string.IsNullOrEmpty(prompt.Placeholder) ? "" : " (" + prompt.Placeholder + ")") + Button(prompt.Accept) + Button(prompt.Cancel);
            }
            return "";
        }

        #endregion

        #region Commands

        private static void Do(string command)
        {
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            var app = Application.Current;
            switch (verb)
            {
                case "":
                case "show":
                    return;
                case "help":
                    Note(Help.TrimEnd());
                    return;
                case "type":
                    TypeText(rest);
                    return;
                case "tap":
                    Tap(rest);
                    return;
                case "item":
                    WithValue(rest, "list", (target, value) => Item(target.Element, int.Parse(value) - 1));
                    return;
                case "pick":
                    WithValue(rest, "pick carousel", (target, value) => Pick(target.Element, value));
                    return;
                case "date":
                    WithValue(rest, "date", (target, value) => ((DatePicker)target.Element).Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    return;
                case "drag":
                    Drag(rest);
                    return;
                case "pull":
                    // A finger pulling the list down: the list refreshes only if pull-to-refresh is on.
                    var pulled = Find(rest, "list")?.Element ?? throw new ArgumentException("nothing named '" + rest + "' here");
                    ((IListViewController)(pulled as ListView ?? throw new ArgumentException("'" + rest + "' cannot be pulled"))).SendRefreshing();
                    return;
                case "answer":
                    Answer(rest);
                    return;
                case "back":
                    if (activity != null)
                    {
                        activity.OnBackPressed();
                    }
                    else
                    {
                        FormsAppCompatActivity.SendBackButtonPressed(app);
                    }
                    return;
                case "menu":
                    var flyout = Flatten(Root()).OfType<FlyoutPage>().FirstOrDefault() ?? throw new InvalidOperationException("no menu on this page");
                    flyout.IsPresented = true;
                    return;
                case "link":
                    app.SendOnAppLinkRequestReceived(new Uri(rest));
                    return;
                case "push":
                case "pushopen":
                    MessagingCenter.Send<object, IDictionary<string, object>>(Subscriber, verb == "push" ? "Push.Received" : "Push.Opened", PushData(rest));
                    return;
                case "sleep":
                    if (activity != null)
                    {
                        activity.Pause();
                    }
                    else
                    {
                        app.SendSleep();
                    }
                    return;
                case "resume":
                    if (activity != null)
                    {
                        activity.Resume();
                    }
                    else
                    {
                        app.SendResume();
                    }
                    return;
            }
            throw new ArgumentException("unknown command '" + verb + "' (" + Help.Trim() + ")");
        }

        private static IEnumerable<Page> Flatten(Page root)
        {
            var pages = new List<Page>();
            if (root != null)
            {
                Collect(root, pages);
            }
            return pages;
        }

        /// <summary>
        /// Finds what a name means on the visible page: an x:Name first, then the visible text
        /// (equal, then containing) of a control, else of a list row. A trailing number picks the
        /// n-th of several matches.
        /// </summary>
        private static Target Find(string name, string kinds = null)
        {
            // Rows come last, so a control's own text wins over the row that holds it.
            var targets = Look().Targets.Where(t => kinds == null || kinds.Split(' ').Contains(t.Kind)).OrderBy(t => t.Kind == "row").ToList();
            Target First(string wanted, int nth)
            {
                var matches = targets.Where(t => t.Name == wanted).ToList();
                if (matches.Count == 0)
                {
                    matches = targets.Where(t => string.Equals(t.Name, wanted, StringComparison.OrdinalIgnoreCase) || string.Equals(t.Text?.Trim(), wanted, StringComparison.OrdinalIgnoreCase)).ToList();
                }
                if (matches.Count == 0)
                {
                    matches = targets.Where(t => t.Text != null && t.Text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                }
                if (matches.Count == 0)
                {
                    // An unnamed control by its kind: "item list 2" is the first list's 2nd item.
                    matches = targets.Where(t => t.Kind == wanted).ToList();
                }
                return nth < matches.Count ? matches[nth] : null;
            }
            var found = First(name, 0);
            var space = name.LastIndexOf(' ');
            if (found == null && space > 0 && int.TryParse(name.Substring(space + 1), out var n) && n > 0)
            {
                found = First(name.Substring(0, space), n - 1);
            }
            return found;
        }

        private static void TypeText(string rest)
        {
            var words = rest.Split(' ');
            for (var count = words.Length; count >= 1; count--)
            {
                var target = Find(string.Join(" ", words.Take(count)), "entry");
                if (target != null)
                {
                    var text = string.Join(" ", words.Skip(count));
                    if (target.Element is SearchBar search)
                    {
                        search.Text = text;
                    }
                    else
                    {
                        ((InputView)target.Element).Text = text;
                    }
                    return;
                }
            }
            throw new ArgumentException("no entry '" + rest + "'");
        }

        /// <summary>The last word is the value, the words before it name the control.</summary>
        private static void WithValue(string rest, string kinds, Action<Target, string> act)
        {
            var space = rest.LastIndexOf(' ');
            var target = space < 0 ? null : Find(rest.Substring(0, space), kinds);
            if (target == null)
            {
                throw new ArgumentException("nothing named '" + (space < 0 ? rest : rest.Substring(0, space)) + "' here");
            }
            act(target, rest.Substring(space + 1));
        }

        /// <summary>
        /// A finger drag on a view: its pan gestures hear each point as the offset from where the
        /// finger went down, then the finger lifts.
        /// </summary>
        private static void Drag(string rest)
        {
            var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var points = words.Reverse().TakeWhile(w => w.Contains(',')).Reverse()
                .Select(w => w.Split(',').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray()).ToList();
            var name = string.Join(" ", words.Take(words.Length - points.Count));
            var view = Find(name)?.Element as View ?? throw new ArgumentException("nothing named '" + name + "' here");
            foreach (IPanGestureController pan in view.GestureRecognizers.OfType<PanGestureRecognizer>())
            {
                pan.SendPanStarted(view, 1);
                // The pan hears just the listed points, each as one move. A finger on Android
                // reports many moves along the way.
                points.ForEach(p => pan.SendPan(view, p[0], p[1], 1));
                pan.SendPanCompleted(view, 1);
            }
        }

        private static void Tap(string name)
        {
            // Only what is shown can be touched: a hidden view is not among the targets.
            var target = Find(name);
            if (target?.Kind == "row")
            {
                Item(target.Element, target.Row);
                return;
            }
            switch (target?.Element ?? throw new ArgumentException("nothing named '" + name + "' here"))
            {
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    return;
                case Page tab when tab.Parent is TabbedPage tabbed:
                    tabbed.CurrentPage = tab;
                    return;
                case Button button:
                    // Only Clicked is raised here. A real touch on an Android button also raises
                    // Pressed as the finger goes down and Released as it lifts.
                    button.SendClicked();
                    return;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return;
                case CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    return;
                case SearchBar search:
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    return;
                case View view when IsTappable(view):
                    TapView(view);
                    return;
            }
            throw new ArgumentException("'" + name + "' cannot be tapped");
        }

        /// <summary>A touch on a view: its tap gestures fire; else its tapped behaviour runs its command.</summary>
        private static void TapView(View view)
        {
            var gestures = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (gestures.Count > 0)
            {
                foreach (var gesture in gestures)
                {
                    gesture.SendTapped(view);
                }
                return;
            }
            var behavior = TappedBehavior(view);
            var command = Property<ICommand>(behavior, "Command");
            var parameter = behavior.GetType().GetProperty("CommandParameter")?.GetValue(behavior);
            if (command != null)
            {
                if (command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
                return;
            }
            // No command: raise whatever tapped handler the behaviour offers.
            var handler = behavior.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name.Contains("Tapped") && m.GetParameters().Length == 2);
            handler?.Invoke(behavior, new object[] { view, EventArgs.Empty });
        }

        private static void Item(Element list, int index)
        {
            // Other stand-ins' lists may say how an item is tapped: TapItem(object) or SendItemTapped(object).
            var tapItem = list.GetType().GetMethod("TapItem", new[] { typeof(object) }) ?? list.GetType().GetMethod("SendItemTapped", new[] { typeof(object) });
            var flowItems = Property<IEnumerable>(list, "FlowItemsSource");
            if (tapItem != null && flowItems != null)
            {
                tapItem.Invoke(list, new[] { Items(flowItems)[index] });
                return;
            }
            if (list is ListView listView)
            {
                listView.NotifyRowTapped(index, listView.TemplatedItems[index]);
                return;
            }
            var items = Items(list is ItemsView itemsView ? itemsView.ItemsSource : Property<IEnumerable>(list, "FlowItemsSource") ?? Property<IEnumerable>(list, "ItemsSource"));
            var item = items[index];
            var view = ItemViews.GetOrCreateValue(list).TryGetValue(item, out var known) ? known as View : null;
            if (view != null && IsTappable(view))
            {
                TapView(view);
            }
            if (list is SelectableItemsView selectable)
            {
                if (selectable.SelectionMode != SelectionMode.None)
                {
                    // In Multiple mode an Android CollectionView adds the tapped item to
                    // SelectedItems or removes it from them. Here SelectedItem is set in every
                    // mode other than None.
                    selectable.SelectedItem = item;
                }
                return;
            }
            if (tapItem != null)
            {
                tapItem.Invoke(list, new[] { item });
            }
            else if (list.GetType().GetProperty("SelectedItem")?.CanWrite == true)
            {
                list.GetType().GetProperty("SelectedItem").SetValue(list, item);
            }
        }

        private static void Pick(Element control, string value)
        {
            if (control is Picker picker)
            {
                picker.SelectedIndex = int.TryParse(value, out var n) ? n - 1 : picker.Items.IndexOf(picker.Items.First(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase)));
            }
            else
            {
                // A swipe moves both, as the carousel's renderer does.
                var carousel = (CarouselView)control;
                carousel.Position = int.Parse(value) - 1;
                carousel.CurrentItem = Items(carousel.ItemsSource)[carousel.Position];
            }
        }

        /// <summary>Closes the newest open alert, action sheet or prompt with the given button (or text for a prompt).</summary>
        private static void Answer(string answer)
        {
            var dialog = Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no alert is open");
            bool Is(string button) => button != null && string.Equals(button, answer, StringComparison.OrdinalIgnoreCase);
            switch (dialog)
            {
                case AlertArguments alert when Is(alert.Accept) || Is(alert.Cancel):
                    Dialogs.Remove(dialog);
                    alert.SetResult(Is(alert.Accept));
                    return;
                case ActionSheetArguments sheet:
                    var button = new[] { sheet.Cancel, sheet.Destruction }.Concat(sheet.Buttons).FirstOrDefault(Is);
                    if (button == null)
                    {
                        break;
                    }
                    Dialogs.Remove(dialog);
                    sheet.SetResult(button);
                    return;
                case PromptArguments prompt:
                    Dialogs.Remove(dialog);
                    prompt.SetResult(Is(prompt.Cancel) ? null : Is(prompt.Accept) ? prompt.InitialValue ?? "" : answer);
                    return;
            }
            throw new ArgumentException("no button '" + answer + "'");
        }

        /// <summary>"k=v k2=two words" → {k: "v", k2: "two words"}.</summary>
        private static IDictionary<string, object> PushData(string text)
        {
            var data = new Dictionary<string, object>();
            string key = null;
            foreach (var word in text.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = word.IndexOf('=');
                if (equals > 0)
                {
                    key = word.Substring(0, equals);
                    data[key] = word.Substring(equals + 1);
                }
                else if (key != null)
                {
                    data[key] = data[key] + " " + word;
                }
            }
            return data;
        }

        #endregion
    }
}
