// Stand-in for the Android device's display and touch: prints what is on the screen as numbered lines and
// carries out the device commands on it (tap, type, pick, date, back, menu, answer, push, refresh, screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class ScreenItem
    {
        public int Number;
        public string Kind;
        public Element Element;
        public ListView List;
        public int Row = -1;
    }

    internal static class Screen
    {
        const string Separator = "------------------------------------------------------------";

        // The screen as text. Everything here runs on the UI loop.
        public static string Render()
        {
            var builder = new Builder();
            builder.Build();
            var text = new StringBuilder();
            text.AppendLine(Separator);
            foreach (string notice in DeviceHost.TakeNotices())
            {
                text.AppendLine(notice);
            }
            foreach (string line in builder.Lines)
            {
                text.AppendLine(line);
            }
            return text.ToString();
        }

        // Runs one command; returns null when done, else why the device refused it. Exceptions thrown by the
        // app's own handlers are reported as errors (DeviceHost.ReportError) as a crash would be, not returned.
        public static string Execute(string command)
        {
            string line = command.Trim();
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1);
            Action action;
            string error = Prepare(verb, rest, out action);
            if (error != null)
            {
                return error;
            }
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                DeviceHost.ReportError(e);
            }
            return null;
        }

        static string Prepare(string verb, string rest, out Action action)
        {
            action = null;
            bool modal = DeviceHost.PromptCount > 0;
            switch (verb)
            {
                case "screen":
                    return null;
                case "tap":
                case "type":
                case "pick":
                case "date":
                case "menu":
                case "up":
                case "refresh":
                    if (modal)
                    {
                        return "an alert is open: answer it first (answer " + string.Join("|", DeviceHost.PromptSnapshot().Last().Buttons) + ")";
                    }
                    break;
            }
            switch (verb)
            {
                case "tap":
                    return PrepareTap(rest, out action);
                case "type":
                    return PrepareType(rest, out action);
                case "pick":
                    return PreparePick(rest, out action);
                case "date":
                    return PrepareDate(rest, out action);
                case "back":
                    action = Back;
                    return null;
                case "menu":
                    return PrepareMenu(out action);
                case "up":
                    return PrepareUp(out action);
                case "answer":
                    return PrepareAnswer(rest, out action);
                case "push":
                    return PreparePush(rest, out action);
                case "refresh":
                    return PrepareRefresh(rest, out action);
                default:
                    return $"unknown command \"{verb}\" (tap N, type N text, pick N item, date N yyyy-MM-dd, back, up, menu, answer BUTTON, "
                        + "push Title|Message|key=value;key2=value2, refresh [N], screen, quit)";
            }
        }

        static string FindItem(string text, out ScreenItem item, out string argument)
        {
            item = null;
            argument = "";
            string trimmed = text.TrimStart();
            int space = trimmed.IndexOf(' ');
            string number = space < 0 ? trimmed : trimmed.Substring(0, space);
            argument = space < 0 ? "" : trimmed.Substring(space + 1);
            if (!int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
            {
                return $"\"{number}\" is not an element number";
            }
            var builder = new Builder();
            builder.Build();
            item = builder.Items.FirstOrDefault(i => i.Number == n);
            return item == null ? $"there is no element {n} on the screen" : null;
        }

        static string PrepareTap(string rest, out Action action)
        {
            action = null;
            string error = FindItem(rest, out ScreenItem item, out _);
            if (error != null)
            {
                return error;
            }
            switch (item.Element)
            {
                case ToolbarItem toolbarItem when item.Kind == "toolbar":
                    action = toolbarItem.Activate;
                    return null;
                case Cell cell when item.Kind == "row":
                    if (!item.List.IsEnabled)
                    {
                        return $"{item.Number} is disabled";
                    }
                    View rowView = (cell as ViewCell)?.View;
                    if (rowView != null && IsTappableView(rowView))
                    {
                        // A gesture on the row's view takes the tap, as on Android.
                        action = () => SendTaps(rowView);
                    }
                    else
                    {
                        action = () => item.List.NotifyRowTapped(item.Row);
                    }
                    return null;
                case View view when item.Kind == "tap":
                    if (!view.IsEnabled)
                    {
                        return $"{item.Number} is disabled";
                    }
                    action = () => SendTaps(view);
                    return null;
                case Button button:
                    if (!button.IsEffectivelyEnabled)
                    {
                        return $"{item.Number} is disabled";
                    }
                    // Only Clicked is raised here, whereas a finger on an Android button also
                    // raises Pressed and Released around it.
                    action = button.SendClicked;
                    return null;
                case CheckBox checkBox:
                    if (!checkBox.IsEnabled)
                    {
                        return $"{item.Number} is disabled";
                    }
                    action = () => checkBox.IsChecked = !checkBox.IsChecked;
                    return null;
                case InputView input:
                    if (!input.IsEnabled)
                    {
                        return $"{item.Number} is disabled";
                    }
                    action = () => input.Focus();
                    return null;
                case Picker _:
                case DatePicker _:
                    var visual = (VisualElement)item.Element;
                    if (!visual.IsEnabled)
                    {
                        return $"{item.Number} is disabled";
                    }
                    action = () =>
                    {
                        // On a device, a tap opens the picker's dialog, and the picker stays
                        // focused until that dialog closes; here, Focused and Unfocused follow
                        // each other at once and no dialog appears, so the choice comes only from
                        // the pick or date commands.
                        visual.Focus();
                        visual.Unfocus();
                    };
                    return null;
                case WebView _:
                    return $"{item.Number} is a web view: use \"type {item.Number} url\" to follow a link";
                default:
                    return $"{item.Number} can not be tapped";
            }
        }

        static bool IsTappableView(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        static void SendTaps(View view)
        {
            foreach (TapGestureRecognizer gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            {
                gesture.SendTapped(view);
            }
        }

        static string PrepareType(string rest, out Action action)
        {
            action = null;
            string error = FindItem(rest, out ScreenItem item, out string text);
            if (error != null)
            {
                return error;
            }
            if (item.Element is WebView webView)
            {
                string url = text.Trim();
                action = () => webView.NavigateTo(url);
                return null;
            }
            if (!(item.Element is InputView input))
            {
                return $"{item.Number} is not a text field";
            }
            if (!input.IsEnabled)
            {
                return $"{item.Number} is disabled";
            }
            action = () =>
            {
                input.Focus();
                // The whole text lands in one assignment, so TextChanged fires once, whereas
                // typing on Android changes Text a character at a time.
                input.Text = text;
                input.Unfocus();
            };
            return null;
        }

        static string PreparePick(string rest, out Action action)
        {
            action = null;
            string error = FindItem(rest, out ScreenItem item, out string text);
            if (error != null)
            {
                return error;
            }
            if (!(item.Element is Picker picker))
            {
                return $"{item.Number} is not a picker";
            }
            if (!picker.IsEnabled)
            {
                return $"{item.Number} is disabled";
            }
            text = text.Trim();
            List<string> items = picker.Items.ToList();
            int index = items.FindIndex(i => string.Equals(i?.Trim(), text, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                List<int> matches = Enumerable.Range(0, items.Count)
                    .Where(i => items[i] != null && items[i].IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                if (matches.Count == 1)
                {
                    index = matches[0];
                }
            }
            if (index < 0 && text.StartsWith("#", StringComparison.Ordinal)
                && int.TryParse(text.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int position)
                && position >= 1 && position <= items.Count)
            {
                index = position - 1;
            }
            if (index < 0)
            {
                return $"\"{text}\" is not one of the items of {item.Number}: {string.Join(" | ", items)}";
            }
            action = () =>
            {
                picker.Focus();
                picker.SelectedIndex = index;
                picker.Unfocus();
            };
            return null;
        }

        static string PrepareDate(string rest, out Action action)
        {
            action = null;
            string error = FindItem(rest, out ScreenItem item, out string text);
            if (error != null)
            {
                return error;
            }
            if (!(item.Element is DatePicker picker))
            {
                return $"{item.Number} is not a date picker";
            }
            if (!picker.IsEnabled)
            {
                return $"{item.Number} is disabled";
            }
            if (!DateTime.TryParseExact(text.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                return $"\"{text.Trim()}\" is not a date (yyyy-MM-dd)";
            }
            if (date < picker.MinimumDate.Date || date > picker.MaximumDate.Date)
            {
                return $"{date:yyyy-MM-dd} is outside {picker.MinimumDate:yyyy-MM-dd}..{picker.MaximumDate:yyyy-MM-dd}";
            }
            action = () =>
            {
                picker.Focus();
                picker.Date = date;
                picker.Unfocus();
            };
            return null;
        }

        static void Back()
        {
            if (DeviceHost.PromptCount > 0)
            {
                DeviceHost.PromptSnapshot().Last().Dismiss();
                return;
            }
            AndroidDevice.Activity.OnBackPressed();
        }

        static string PrepareMenu(out Action action)
        {
            action = null;
            if (DeviceHost.Popups.Count > 0)
            {
                return "a popup is open";
            }
            Page top = Application.Current?.TopPage;
            var chain = new List<Page>();
            Builder.Leaf(top, chain);
            MasterDetailPage masterDetail = chain.OfType<MasterDetailPage>().LastOrDefault();
            if (masterDetail == null)
            {
                return "there is no menu on this screen";
            }
            action = () => masterDetail.IsPresented = !masterDetail.IsPresented;
            return null;
        }

        // The title bar's back arrow ("<"): pops the navigation page that shows it, as a phone's title bar does.
        static string PrepareUp(out Action action)
        {
            action = null;
            if (DeviceHost.Popups.Count > 0)
            {
                return "a popup is open";
            }
            var chain = new List<Page>();
            Page leaf = Builder.Leaf(Application.Current?.TopPage, chain);
            NavigationPage navigation = chain.OfType<NavigationPage>().LastOrDefault(n => n.Stack.Count > 1);
            if (navigation == null || !NavigationPage.GetHasBackButton(leaf) || !NavigationPage.GetHasNavigationBar(leaf))
            {
                return "there is no back arrow in the title bar";
            }
            action = () => navigation.PopAsyncCore(true);
            return null;
        }

        static string PrepareAnswer(string rest, out Action action)
        {
            action = null;
            DevicePrompt prompt = DeviceHost.PromptSnapshot().LastOrDefault();
            if (prompt == null)
            {
                return "no alert is open";
            }
            string text = rest.Trim();
            string button = prompt.Buttons.FirstOrDefault(b => string.Equals(b.Trim(), text, StringComparison.OrdinalIgnoreCase));
            if (button == null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) && n >= 1 && n <= prompt.Buttons.Count)
            {
                button = prompt.Buttons[n - 1];
            }
            if (button == null)
            {
                return $"\"{text}\" is not a button of the alert: {string.Join(" | ", prompt.Buttons)}";
            }
            action = () => prompt.Answer(button);
            return null;
        }

        static string PreparePush(string rest, out Action action)
        {
            string[] parts = rest.Split(new[] { '|' }, 3);
            string title = parts[0].Trim();
            string message = parts.Length > 1 ? parts[1].Trim() : "";
            var data = new Dictionary<string, string>();
            if (parts.Length > 2)
            {
                foreach (string pair in parts[2].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = pair.IndexOf('=');
                    if (equals <= 0)
                    {
                        action = null;
                        return $"\"{pair}\" is not key=value";
                    }
                    data[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1).Trim();
                }
            }
            action = () => DeviceHost.RaisePush(title, message, data);
            return null;
        }

        static string PrepareRefresh(string rest, out Action action)
        {
            action = null;
            IPullToRefreshView target;
            if (rest.Trim().Length == 0)
            {
                var builder = new Builder();
                builder.Build();
                target = builder.Refreshables.FirstOrDefault();
                if (target == null)
                {
                    return "nothing on the screen can be pulled to refresh";
                }
            }
            else
            {
                string error = FindItem(rest, out ScreenItem item, out _);
                if (error != null)
                {
                    return error;
                }
                target = null;
                for (Element element = item.List ?? item.Element; element != null && target == null; element = element.Parent)
                {
                    if (element is IPullToRefreshView view && view.IsPullToRefreshEnabled)
                    {
                        target = view;
                    }
                }
                if (target == null)
                {
                    return $"{item.Number} is not in anything that can be pulled to refresh";
                }
            }
            action = target.BeginRefresh;
            return null;
        }

        // Walks what is visible and numbers it: the top popup (or the page with its toolbar items), in tree order.
        internal sealed class Builder
        {
            public readonly List<string> Lines = new List<string>();
            public readonly List<ScreenItem> Items = new List<ScreenItem>();
            public readonly List<IPullToRefreshView> Refreshables = new List<IPullToRefreshView>();

            public static Page Leaf(Page root, List<Page> chain)
            {
                Page page = root;
                while (page != null)
                {
                    chain.Add(page);
                    if (page is MasterDetailPage masterDetail)
                    {
                        // While the menu is open, only the master page is printed, though on
                        // Android the detail page stays partly visible beside the drawer.
                        page = masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail;
                    }
                    else if (page is NavigationPage navigationPage)
                    {
                        page = navigationPage.CurrentPage;
                    }
                    else
                    {
                        break;
                    }
                }
                return chain.LastOrDefault();
            }

            public void Build()
            {
                if (DeviceHost.Loading != null)
                {
                    Lines.Add("[loading] " + DeviceHost.Loading);
                }
                foreach (DevicePrompt prompt in DeviceHost.PromptSnapshot())
                {
                    Lines.Add("[alert] " + Clean(prompt.Title) + (string.IsNullOrWhiteSpace(prompt.Message) ? "" : " -- " + Clean(prompt.Message)));
                    Lines.Add("        answer: " + string.Join(" | ", prompt.Buttons));
                }
                Application app = Application.Current;
                if (app == null || app.TopPage == null)
                {
                    Lines.Add("(no application on the screen)");
                    return;
                }
                var chain = new List<Page>();
                Page leaf = Leaf(app.TopPage, chain);
                Page popup = DeviceHost.Popups.LastOrDefault();
                if (popup != null)
                {
                    Lines.Add($"--- popup ({popup.GetType().Name}) ---");
                    WalkChildren(popup, false);
                    Lines.Add($"--- under the popup: {Title(chain, leaf)} ({leaf.GetType().Name}) ---");
                    return;
                }
                Lines.Add(Header(chain, leaf));
                foreach (ToolbarItem item in ToolbarItems(chain))
                {
                    Add("toolbar", item, "[toolbar] " + Clean(item.Text ?? item.IconImageSource?.ToString()));
                }
                WalkChildren(leaf, false);
            }

            static string Header(List<Page> chain, Page leaf)
            {
                var prefix = new StringBuilder();
                if (chain.OfType<MasterDetailPage>().Any(m => m.IsPresented))
                {
                    prefix.Append("[menu open] ");
                }
                else if (chain.OfType<MasterDetailPage>().Any())
                {
                    prefix.Append("[menu] ");
                }
                if (chain.OfType<NavigationPage>().Any(n => n.Stack.Count > 1) && NavigationPage.GetHasBackButton(leaf))
                {
                    prefix.Append("< ");
                }
                return $"=== {prefix}{Title(chain, leaf)} === ({leaf.GetType().Name})";
            }

            // The title bar: the page's TitleView texts, else its Title; none when the bar is hidden.
            static string Title(List<Page> chain, Page leaf)
            {
                if (chain.OfType<NavigationPage>().Any() && !NavigationPage.GetHasNavigationBar(leaf))
                {
                    return "(no title bar)";
                }
                if (NavigationPage.GetTitleView(leaf) is View titleView)
                {
                    return string.Join(" ", Texts(titleView));
                }
                return Clean(leaf.Title);
            }

            static IEnumerable<ToolbarItem> ToolbarItems(List<Page> chain)
            {
                int start = 0;
                for (int i = 0; i < chain.Count; i++)
                {
                    if (chain[i] is MasterDetailPage masterDetail && masterDetail.IsPresented)
                    {
                        start = i + 1;
                    }
                }
                Page leaf = chain.Last();
                if (chain.OfType<NavigationPage>().Any() && !NavigationPage.GetHasNavigationBar(leaf))
                {
                    return Enumerable.Empty<ToolbarItem>();
                }
                return chain.Skip(start).SelectMany(p => p.ToolbarItems).OrderBy(i => i.Order == ToolbarItemOrder.Secondary ? 1 : 0)
                    .ThenBy(i => i.Priority).ToList();
            }

            void Add(string kind, Element element, string text, ListView list = null, int row = -1)
            {
                var item = new ScreenItem { Number = Items.Count + 1, Kind = kind, Element = element, List = list, Row = row };
                Items.Add(item);
                Lines.Add(item.Number + ". " + text);
            }

            void WalkChildren(Element element, bool insideTappable)
            {
                foreach (Element child in element.LogicalChildren.ToList())
                {
                    Walk(child, insideTappable);
                }
            }

            void Walk(Element element, bool insideTappable)
            {
                if (element is VisualElement visual && !visual.IsVisible)
                {
                    return;
                }
                if (element is Page)
                {
                    return;
                }
                if (element is IPullToRefreshView refreshable && refreshable.IsPullToRefreshEnabled)
                {
                    Refreshables.Add(refreshable);
                }
                if (IsTappable(element))
                {
                    var view = (View)element;
                    string texts = string.Join(" | ", Texts(view));
                    Add("tap", view, (view.IsEnabled ? "[tap] " : "[tap, disabled] ") + (texts.Length > 0 ? texts : "(" + view.GetType().Name + ")"));
                    WalkChildren(view, true);
                    return;
                }
                switch (element)
                {
                    case Label label:
                        if (!insideTappable && !string.IsNullOrWhiteSpace(label.Text))
                        {
                            Add("label", label, Clean(label.Text));
                        }
                        return;
                    // A standalone image prints no line; its source shows only among the texts of
                    // a tappable view, a row or a check box line, while a device draws every
                    // visible image.
                    case Image _:
                        return;
                    case Entry entry:
                        Add("entry", entry, Field("entry", entry, entry.IsPassword));
                        return;
                    case Editor editor:
                        Add("editor", editor, Field("editor", editor, false));
                        return;
                    case Button button:
                        Add("button", button, (button.IsEffectivelyEnabled ? "[button] " : "[button, disabled] ") + Clean(button.Text));
                        return;
                    case Picker picker:
                        Add("picker", picker, PickerLine(picker));
                        return;
                    case DatePicker datePicker:
                        Add("date", datePicker, State("[date", datePicker) + datePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                        return;
                    case CheckBox checkBox:
                        Add("checkbox", checkBox, CheckBoxLine(checkBox, Enumerable.Empty<string>()));
                        return;
                    case WebView webView:
                        // Only the web view's current address is printed, never the page content a
                        // device would draw.
                        Add("web", webView, "[web] " + (webView.CurrentUrl ?? "(loading)"));
                        return;
                    case ActivityIndicator indicator:
                        if (indicator.IsRunning)
                        {
                            Lines.Add("   (busy indicator running)");
                        }
                        return;
                    case ListView list:
                        WalkList(list);
                        return;
                    default:
                        if (!TryCheckBoxWithText(element))
                        {
                            WalkChildren(element, insideTappable);
                        }
                        return;
                }
            }

            // A check box has no text of its own: a layout holding one check box and only labels/images beside it
            // shows as one line, "[x] text".
            bool TryCheckBoxWithText(Element element)
            {
                if (!(element is Layout))
                {
                    return false;
                }
                List<Element> children = element.LogicalChildren.Where(c => !(c is VisualElement v) || v.IsVisible).ToList();
                List<CheckBox> boxes = children.OfType<CheckBox>().ToList();
                if (boxes.Count != 1 || children.Any(c => !(c is CheckBox) && IsInteractive(c)))
                {
                    return false;
                }
                IEnumerable<string> texts = children.Where(c => !(c is CheckBox)).SelectMany(Texts);
                Add("checkbox", boxes[0], CheckBoxLine(boxes[0], texts));
                return true;
            }

            static string CheckBoxLine(CheckBox checkBox, IEnumerable<string> texts)
            {
                string text = string.Join(" | ", texts);
                return (checkBox.IsChecked ? "[x]" : "[ ]") + (checkBox.IsEnabled ? "" : " (disabled)") + (text.Length > 0 ? " " + text : "");
            }

            void WalkList(ListView list)
            {
                IReadOnlyList<Cell> cells = list.Cells;
                for (int i = 0; i < cells.Count; i++)
                {
                    Cell cell = cells[i];
                    View view = (cell as ViewCell)?.View;
                    if (view != null && !view.IsVisible)
                    {
                        continue;
                    }
                    string texts = view == null ? "" : string.Join(" | ", Texts(view));
                    bool selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext);
                    Add("row", cell, (selected ? "[row*] " : "[row] ") + (texts.Length > 0 ? texts : Clean(cell.BindingContext?.ToString())), list, i);
                    if (view != null)
                    {
                        if (IsTappable(view))
                        {
                            WalkChildren(view, true);
                        }
                        else
                        {
                            Walk(view, true);
                        }
                    }
                }
            }

            static string Field(string kind, InputView input, bool password)
            {
                string text = input.Text;
                string shown = string.IsNullOrEmpty(text) ? "_" : password ? new string('*', text.Length) : Clean(text);
                string placeholder = string.IsNullOrWhiteSpace(input.Placeholder) ? "" : Clean(input.Placeholder) + ": ";
                return State("[" + kind, input) + placeholder + shown;
            }

            static string State(string open, VisualElement element)
            {
                return open + (element.IsEnabled ? "] " : ", disabled] ");
            }

            static string PickerLine(Picker picker)
            {
                List<string> items = picker.Items.ToList();
                string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? Clean(items[picker.SelectedIndex]) : "_";
                string title = string.IsNullOrWhiteSpace(picker.Title) ? "" : Clean(picker.Title) + ": ";
                IEnumerable<string> shown = items.Take(30).Select(Clean);
                string more = items.Count > 30 ? $" | ... (+{items.Count - 30})" : "";
                return State("[picker", picker) + title + selected + "  {" + string.Join(" | ", shown) + more + "}";
            }

            static bool IsTappable(Element element)
            {
                return element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            }

            static bool IsInteractive(Element element)
            {
                return IsTappable(element) || element is InputView || element is Button || element is Picker || element is DatePicker
                    || element is CheckBox || element is ListView || element is WebView;
            }

            // The texts shown inside a container: labels and image names, without the interactive views inside it.
            static List<string> Texts(Element root)
            {
                var texts = new List<string>();
                Collect(root, true);
                return texts;

                void Collect(Element element, bool isRoot)
                {
                    if (element is VisualElement visual && !visual.IsVisible)
                    {
                        return;
                    }
                    if (!isRoot && IsInteractive(element))
                    {
                        return;
                    }
                    switch (element)
                    {
                        case Label label:
                            if (!string.IsNullOrWhiteSpace(label.Text))
                            {
                                texts.Add(Clean(label.Text));
                            }
                            return;
                        case Image image:
                            if (image.Source != null)
                            {
                                texts.Add("(" + image.Source + ")");
                            }
                            return;
                        case Button button:
                            if (!string.IsNullOrWhiteSpace(button.Text))
                            {
                                texts.Add(Clean(button.Text));
                            }
                            return;
                    }
                    foreach (Element child in element.LogicalChildren.ToList())
                    {
                        Collect(child, false);
                    }
                }
            }

            static string Clean(string text)
            {
                if (text == null)
                {
                    return "";
                }
                return string.Join(" ", text.Split(new[] { '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim())
                    .Where(t => t.Length > 0));
            }
        }
    }
}
