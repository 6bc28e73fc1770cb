// Part of the console host that stands in for the platform: shows the current page as text and
// acts on it as a user would (tap, type, check, back).
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;

namespace ConsoleHost;

public sealed class Screen(Window window)
{
    readonly List<(string Text, Action Act)> taps = new();
    readonly List<(string Name, Action<string> Set)> fields = new();
    readonly List<(string Name, Action Toggle)> checks = new();
    readonly ConditionalWeakTable<object, View> itemViews = new();
    StringBuilder text = new();
    Action? pendingCheck;
    InputView? focused;
    Element? skip;

    public Page? CurrentPage
    {
        get
        {
            var page = window.Page;
            if (page?.Navigation.ModalStack.LastOrDefault() is Page modal) return modal;
            if (page is Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController content } shell && shell.CurrentPage == null)
                content.GetOrCreateContent(); // what the platform's shell renderer does for the shown content
            return page switch { Shell s => s.CurrentPage, NavigationPage nav => nav.CurrentPage, _ => page };
        }
    }

    /// <summary>The current page as text; also collects what can be tapped, typed and checked.</summary>
    public string Render()
    {
        taps.Clear(); fields.Clear(); checks.Clear(); text = new StringBuilder();
        var page = CurrentPage;
        if (window.TitleBar is TitleBar { Title: { Length: > 0 } title }) Line($"[window: {title}]");
        Line($"== {page?.GetType().Name}{(string.IsNullOrEmpty(page?.Title) ? "" : ": " + page.Title)} ==");
        if (page != null && Shell.GetTitleView(page) is View titleView) { Walk(titleView, 1); skip = titleView; } // the title bar, above the page
        if (page != null) Walk(page, 0);
        skip = null;
        return text.ToString();
    }

    void Line(string line, int depth = 0) => text.Append(new string(' ', depth * 2)).AppendLine(line);

    void Walk(Element element, int depth)
    {
        if (element is VisualElement { IsVisible: false } || element == skip) return;
        var tap = element is View view ? TapOf(view) : null;
        switch (element)
        {
            case Label label:
                var content = label.FormattedText?.ToString() ?? label.Text;
                if (!string.IsNullOrWhiteSpace(content))
                {
                    Line(content, depth);
                    NoteCheckName(content);
                }
                break;
            case Button button:
                Line(button.IsEnabled ? $"[{button.Text}]" : $"[{button.Text}] (disabled)", depth);
                if (button.IsEnabled) taps.Add((button.Text ?? "", () => { Focus(null); ((IButtonController)button).SendClicked(); })); // a click takes the focus
                return;
            case InputView input:
                var name = input is Entry { Placeholder: { Length: > 0 } p } ? p : input is Editor { Placeholder: { Length: > 0 } q } ? q : input.AutomationId ?? input.StyleId ?? "";
                var shown = input is Entry { IsPassword: true } && !string.IsNullOrEmpty(input.Text) ? new string('*', input.Text.Length) : input.Text;
                Line($"<{name}: {shown}>", depth);
                fields.Add((name, value => { Focus(input); input.Text = value; }));
                foreach (var alias in new[] { input.AutomationId, input.StyleId }) if (!string.IsNullOrEmpty(alias)) fields.Add((alias, value => { Focus(input); input.Text = value; }));
                return;
            case CheckBox box:
                Line(box.IsChecked ? "[x]" : "[ ]", depth);
                pendingCheck = () => box.IsChecked = !box.IsChecked;
                if ((box.AutomationId ?? box.StyleId) is { } checkName) checks.Add((checkName, pendingCheck));
                return;
            case GraphicsView drawn when drawn.GetType().GetProperty("IsChecked") is { PropertyType: var type } isChecked && type == typeof(bool):
                Line((bool)isChecked.GetValue(drawn)! ? "[x]" : "[ ]", depth); // a drawn checkbox
                pendingCheck = () => isChecked.SetValue(drawn, !(bool)isChecked.GetValue(drawn)!);
                return;
            case Switch toggle:
                Line(toggle.IsToggled ? "(on)" : "(off)", depth);
                pendingCheck = () => toggle.IsToggled = !toggle.IsToggled;
                return;
            case GraphicsView graphics when graphics.GetType().GetProperty("Progress")?.GetValue(graphics) is double progress:
                Line($"({progress:0}%)", depth);
                return;
            case Picker picker:
                // The picker is only shown, with its title and selected item. No tap, type or
                // check reaches it, so a user cannot choose an item as they can on the platform's
                // picker.
                Line($"<{picker.Title}: {picker.SelectedItem}>", depth);
                return;
            case ItemsView items:
                WalkItems(items, items.ItemsSource, items.ItemTemplate, depth, item => (items as SelectableItemsView)?.SetValue(SelectableItemsView.SelectedItemProperty, item),
                    item => items is SelectableItemsView s && (Equals(s.SelectedItem, item) || s.SelectedItems?.Contains(item) == true));
                return;
            case ListView list:
                // The tapped row is always reported as group 0, row 0, with no cell, where the
                // platform's list passes the tapped row's own indexes and cell.
                WalkItems(list, list.ItemsSource, list.ItemTemplate, depth, item => { list.SelectedItem = item; ((IListViewController)list).NotifyRowTapped(0, 0, null); }, item => Equals(list.SelectedItem, item));
                return;
        }
        int startText = text.Length;
        if (element is IVisualTreeElement tree)
            foreach (var child in tree.GetVisualChildren().OfType<Element>()) Walk(child, element is Layout or ContentView ? depth : depth + 1);
        if (tap != null)
        {
            var inner = text.ToString(startText, text.Length - startText).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            foreach (var t in inner.Where(t => !t.StartsWith('[') && !t.StartsWith('<'))) taps.Add((t, tap));
            if (element is Label label2) taps.Add((label2.Text ?? "", tap));
            if (!string.IsNullOrEmpty(element.AutomationId)) taps.Add((element.AutomationId, tap));
        }
    }

    void NoteCheckName(string labelText)
    {
        if (pendingCheck == null) return;
        checks.Add((labelText, pendingCheck));
        pendingCheck = null;
    }

    void WalkItems(View owner, IEnumerable? source, DataTemplate? template, int depth, Action<object> select, Func<object, bool> selected)
    {
        if (source == null) return;
        foreach (var item in source)
        {
            // Each item in the source gets a view, made on the first render and kept while the
            // item lives, where the platform's collection views make views only for the items in
            // sight.
            var view = itemViews.GetValue(item, _ => Create(owner, template, item));
            int startText = text.Length;
            Line("- ", depth);
            Walk(view, depth + 1);
            var parts = text.ToString(startText, text.Length - startText).Replace("\n", " ").Trim(' ', '-', '\r')
                .Split("  ", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            text.Length = startText;
            Line("- " + string.Join(" | ", parts) + (selected(item) ? " (selected)" : ""), depth);
            foreach (var part in parts)
                taps.Add((part, () => select(item)));
        }
    }

    static View Create(View owner, DataTemplate? template, object item)
    {
        if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, owner);
        var content = template?.CreateContent() ?? new Label { Text = item?.ToString() };
        var view = content is ViewCell cell ? cell.View : (View)content;
        view.BindingContext = item;
        view.Parent = owner;
        return view;
    }

    static Action? TapOf(View view)
    {
        foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            return () =>
            {
                var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                if (send != null) send.Invoke(recognizer, send.GetParameters().Length == 1 ? [view] : [view, null]);
                else recognizer.Command?.Execute(recognizer.CommandParameter);
            };
        foreach (var behavior in view.Behaviors)
            if (behavior.GetType().GetProperty("Command")?.GetValue(behavior) is ICommand command)
                return () => command.Execute(behavior.GetType().GetProperty("CommandParameter")?.GetValue(behavior));
        return null;
    }

    static T? Find<T>(List<(string Name, T Value)> list, string name) where T : class =>
        list.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)).Value
        ?? list.FirstOrDefault(x => x.Name.Contains(name, StringComparison.OrdinalIgnoreCase)).Value;

    /// <summary>Moves the focus as typing into a field or clicking a button does: the field that had it raises Unfocused.</summary>
    void Focus(InputView? input)
    {
        if (focused == input) return;
        if (focused != null) ((IView)focused).IsFocused = false;
        if ((focused = input) != null) ((IView)input!).IsFocused = true;
    }

    public bool Tap(string name) { var act = Find(taps, name); act?.Invoke(); return act != null; }
    public bool Check(string name) { var act = Find(checks, name); act?.Invoke(); return act != null; }

    /// <summary>"type FIELD TEXT": the longest start of the words that names a field is the field.</summary>
    public bool Type(string rest)
    {
        var words = rest.Split(' ');
        for (int n = words.Length; n >= 1; n--)
        {
            var name = string.Join(' ', words[..n]);
            var set = fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)).Set;
            if (set != null) { set(string.Join(' ', words[n..])); return true; }
        }
        var first = Find(fields, words[0]);
        first?.Invoke(string.Join(' ', words[1..]));
        return first != null;
    }

    public void Back()
    {
        var page = window.Page;
        if (page?.Navigation.ModalStack.Count > 0) page.Navigation.PopModalAsync();
        else if (page is Shell shell && shell.Navigation.NavigationStack.Count > 1) shell.GoToAsync("..");
        else page?.SendBackButtonPressed();
    }
}
