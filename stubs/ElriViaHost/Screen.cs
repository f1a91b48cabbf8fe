// Stand-in for the phone's screen: draws the current page as text, one element a line, and numbers
// each element a user can act on; Act carries out a tap, typing, scrolling or refresh on one.
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using ElriVia.Controls;
using Rg.Plugins.Popup.Pages;
using Xam.Forms.VideoPlayer;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElriViaHost
{
    public sealed class Screen
    {
        readonly List<object> _targets = new();
        readonly ConditionalWeakTable<object, Dictionary<object, Element>> _made = new();
        readonly ConditionalWeakTable<ScrollView, object> _scrolls = new();
        StringBuilder _text;

        public string Render(Application app, object dialog, IReadOnlyList<PopupPage> popups)
        {
            _targets.Clear();
            _text = new StringBuilder();
            var top = app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
            if (popups.Count > 0)
            {
                Line(0, $"(under the popup: {Describe(top)})");
                Page(popups[^1], 0);
            }
            else if (top != null)
                Page(top, 0);
            switch (dialog)
            {
                case AlertArguments alert:
                    Line(0, $"ALERT {alert.Title}: {alert.Message} [{string.Join("] [", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]");
                    break;
                case ActionSheetArguments sheet:
                    Line(0, $"ACTION SHEET {sheet.Title}: [{string.Join("] [", Enumerable.Append(Enumerable.Prepend(sheet.Buttons, sheet.Destruction), sheet.Cancel).Where(b => b != null))}]");
                    break;
            }
            return _text.ToString();
        }

        static string Describe(Page page) => page is NavigationPage navigation ? Describe(navigation.CurrentPage)
            : page is MasterDetailPage drawer ? Describe(drawer.Detail) : page?.Title;

        void Line(int depth, string text) => _text.Append(' ', depth * 2).Append(text).Append('\n');

        int Number(object target)
        {
            _targets.Add(target);
            return _targets.Count;
        }

        void Page(Page page, int depth)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    Page(navigation.CurrentPage, depth);
                    return;
                case MasterDetailPage drawer:
                    if (drawer.IsPresented && Drawer(drawer.Detail) == null)
                    {
                        Line(depth, "DRAWER");
                        Page(drawer.Master, depth + 1);
                        return;
                    }
                    Page(drawer.Detail, depth);
                    return;
                case TabbedPage tabs:
                    Line(depth, $"== {tabs.Title}");
                    View(NavigationPage.GetTitleView(tabs), depth + 1);
                    Toolbar(tabs, depth);
                    Line(depth, "tabs: " + string.Join(" | ", tabs.Children.Select((p, i) => $"{i + 1} {p.Title}{(p == tabs.CurrentPage ? " (shown)" : "")}")));
                    Page(tabs.CurrentPage, depth);
                    return;
                case ContentPage content:
                    Line(depth, $"== {content.Title}");
                    View(NavigationPage.GetTitleView(content), depth + 1);
                    Toolbar(content, depth);
                    View(content.Content, depth);
                    return;
            }
        }

        void Toolbar(Page page, int depth)
        {
            foreach (var item in page.ToolbarItems)
                Line(depth, $"[{Number(item)}] toolbar: {item.Text ?? (item.IconImageSource as FileImageSource)?.File}");
        }

        static string Source(ImageSource source) => source switch
        {
            UriImageSource uri => uri.Uri?.ToString(),
            FileImageSource file => file.File,
            _ => null,
        };

        static string LabelText(Label label) => label is HtmlLabelText html && html.Html != null
            ? WebUtility(Regex.Replace(html.Html, "<[^>]+>", " "))
            : label.FormattedText?.ToString() ?? label.Text;

        static string WebUtility(string text) => Regex.Replace(System.Net.WebUtility.HtmlDecode(text), @"\s+", " ").Trim();

        void View(Element element, int depth)
        {
            if (element == null || element is VisualElement { IsVisible: false })
                return;
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                Line(depth++, $"[{Number(view)}] tap:");
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(text))
                        Line(depth, $"label({label.FontSize:0}): {text}");
                    break;
                case Entry entry:
                    Line(depth, $"[{Number(entry)}] entry \"{entry.Placeholder}\": {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}");
                    break;
                case Editor editor:
                    Line(depth, $"[{Number(editor)}] editor \"{editor.Placeholder}\": {editor.Text}");
                    break;
                case SearchBar search:
                    Line(depth, $"[{Number(search)}] search \"{search.Placeholder}\": {search.Text}");
                    break;
                case DatePicker date:
                    Line(depth, $"[{Number(date)}] date: {date.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}");
                    break;
                case Picker picker:
                    Line(depth, $"[{Number(picker)}] picker \"{picker.Title}\": {picker.SelectedItem} of {string.Join(", ", picker.Items)}");
                    break;
                case Switch toggle:
                    Line(depth, $"[{Number(toggle)}] switch: {(toggle.IsToggled ? "on" : "off")}");
                    break;
                case Button button:
                    Line(depth, $"[{Number(button)}] button: {button.Text ?? Source(button.ImageSource)}");
                    break;
                case ImageButton imageButton:
                    Line(depth, $"[{Number(imageButton)}] button: {Source(imageButton.Source)}");
                    break;
                case Image image:
                    if (!string.IsNullOrEmpty(Source(image.Source)))
                        Line(depth, $"image: {Source(image.Source)}");
                    break;
                case VideoPlayer video:
                    Line(depth, $"video: {(video.Source as UriVideoSource)?.Uri} ({video.Status})");
                    break;
                case WebView web:
                    Line(depth, $"web: {(web.Source as UrlWebViewSource)?.Url ?? WebUtility(Regex.Replace((web.Source as HtmlWebViewSource)?.Html ?? "", "<[^>]+>", " "))}");
                    break;
                case ListView list:
                    List(list, depth);
                    break;
                case CarouselView carousel:
                    var items = (carousel.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                    Line(depth, $"carousel ({items.Count} items, at {carousel.Position + 1})");
                    foreach (var item in items)
                        View(Made(carousel, item, carousel.ItemTemplate), depth + 1);
                    break;
                case ScrollView scroll:
                    if (!_scrolls.TryGetValue(scroll, out _))
                    {
                        _scrolls.Add(scroll, null);
                        ((IScrollViewController)scroll).ScrollToRequested += (s, e) =>
                        {
                            Console.WriteLine($"[scroll] to {(e.Element as VisualElement)?.StyleId ?? e.ScrollY.ToString()}");
                            // Nothing is scrolled here: the request is printed and then reported
                            // finished on the next main-thread turn. On a device, the platform
                            // renderer moves the native view first and calls SendScrollFinished
                            // afterwards, and ScrollToAsync waits for that call.
                            Device.BeginInvokeOnMainThread(((IScrollViewController)scroll).SendScrollFinished);
                        };
                    }
                    View(scroll.Content, depth);
                    break;
                case ContentView content:
                    View(content.Content, depth);
                    break;
                case Layout<View> layout:
                    foreach (var child in layout.Children)
                        View(child, depth);
                    break;
            }
        }

        void List(ListView list, int depth)
        {
            var controller = (IListViewController)list;
            var items = (list.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            Line(depth, $"[{Number(list)}] list ({items.Count} rows{(list.IsRefreshing ? ", refreshing" : "")})");
            View(controller.HeaderElement, depth + 1);
            for (int i = 0; i < items.Count; i++)
            {
                if (!list.IsGroupingEnabled)
                {
                    Row(list, -1, i, items[i], depth + 1);
                    continue;
                }
                Cell((Cell)Made(list, items[i], list.GroupHeaderTemplate), depth + 1);
                var rows = (items[i] as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                for (int j = 0; j < rows.Count; j++)
                    Row(list, i, j, rows[j], depth + 2);
            }
            View(controller.FooterElement, depth + 1);
        }

        void Row(ListView list, int group, int index, object item, int depth)
        {
            var cell = (Cell)Made(list, item, list.ItemTemplate);
            Line(depth, $"[{Number((list, group, index, cell))}] row {index + 1}:");
            Cell(cell, depth + 1);
        }

        void Cell(Cell cell, int depth)
        {
            switch (cell)
            {
                case ViewCell viewCell: View(viewCell.View, depth); break;
                case TextCell textCell: Line(depth, $"text: {textCell.Text} {textCell.Detail}"); break;
            }
        }

        /// <summary>The view (or cell) a list or carousel made from its template for an item, made once.</summary>
        Element Made(Element owner, object item, DataTemplate template)
        {
            var made = _made.GetOrCreateValue(owner);
            if (!made.TryGetValue(item, out var element))
            {
                var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, owner) : template;
                element = chosen == null ? new TextCell { Text = item?.ToString() } : (Element)chosen.CreateContent();
                element.BindingContext = item;
                element.Parent = owner;
                made[item] = element;
            }
            return element;
        }

        public int Act(string action, int number, string text)
        {
            var target = number >= 1 && number <= _targets.Count ? _targets[number - 1] : throw new ArgumentException($"No element [{number}] on the screen");
            switch (action, target)
            {
                case ("tap", Button button):
                    ((IButtonController)button).SendClicked();
                    break;
                case ("tap", ImageButton imageButton):
                    ((IButtonController)imageButton).SendClicked();
                    break;
                case ("tap", ToolbarItem item):
                    ((IMenuItemController)item).Activate();
                    break;
                case ("tap", Switch toggle):
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case ("tap", ValueTuple<ListView, int, int, Cell> row):
                    if (row.Item2 < 0)
                        row.Item1.NotifyRowTapped(row.Item3, row.Item4);
                    else
                        row.Item1.NotifyRowTapped(row.Item2, row.Item3, row.Item4);
                    break;
                case ("tap", View view):
                    // Every tap recognizer on the view fires once, whatever its
                    // NumberOfTapsRequired. On a device, a recognizer that asks for two taps
                    // answers only to a double tap.
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    break;
                case ("type", Entry entry):
                    entry.Text = text;
                    break;
                case ("type", Editor editor):
                    editor.Text = text;
                    break;
                case ("type", SearchBar search):
                    search.Text = text;
                    break;
                case ("type", DatePicker date):
                    date.Date = DateTime.ParseExact(text, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    break;
                case ("type", Picker picker):
                    picker.SelectedIndex = picker.Items.IndexOf(text);
                    break;
                case ("more", ListView list):
                    var items = (list.ItemsSource as IEnumerable)?.Cast<object>().ToList();
                    if (items?.Count > 0)
                        ((IListViewController)list).SendCellAppearing((Cell)Made(list, items[^1], list.ItemTemplate));
                    break;
                case ("refresh", ListView list):
                    if (list.IsPullToRefreshEnabled)
                        list.BeginRefresh();
                    break;
                default:
                    throw new ArgumentException($"Can't {action} [{number}]");
            }
            return 0;
        }

        public int SelectTab(Page page, int number)
        {
            switch (page)
            {
                case NavigationPage navigation: return SelectTab(navigation.CurrentPage, number);
                case MasterDetailPage drawer: return SelectTab(drawer.Detail, number);
                case TabbedPage tabs: tabs.CurrentPage = tabs.Children[number - 1]; return 0;
                default: throw new InvalidOperationException("This screen has no tabs");
            }
        }

        /// <summary>The drawer page the user sees: the innermost one of the pages shown.</summary>
        internal static MasterDetailPage Drawer(Page page) => page switch
        {
            NavigationPage navigation => Drawer(navigation.CurrentPage),
            MasterDetailPage drawer => Drawer(drawer.Detail) ?? drawer,
            TabbedPage tabs => Drawer(tabs.CurrentPage),
            _ => null,
        };

        public int OpenDrawer(Page page)
        {
            (Drawer(page) ?? throw new InvalidOperationException("This screen has no drawer")).IsPresented = true;
            return 0;
        }
    }
}
