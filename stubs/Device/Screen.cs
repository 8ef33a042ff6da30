// Device stand-in: the phone's screen as text. No native handlers exist here, so the screen is drawn
// by walking the MAUI element tree; lists are drawn through their item templates, one line an item.
// Each drawn text remembers its element, so `tap TEXT` and `type FIELD TEXT` find what they name.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using Microsoft.Maui.Controls.Internals;

namespace MellaLio.Device;

sealed class Screen
{
    /// <summary>Something drawn: its text, its element, and the list item that it belongs to, if any.</summary>
    public sealed record Spot(string Text, Element Element, ItemsView Owner = null, object Item = null, View ItemRoot = null);

    // Item views are made once an item, so repeated drawing keeps their state (and taps reach the same views).
    static readonly ConditionalWeakTable<Element, Dictionary<object, View>> ItemViews = new();

    readonly StringBuilder _text = new();
    public readonly List<Spot> Spots = new();
    public readonly List<Spot> Fields = new();
    int _depth;
    (ItemsView owner, object item, View root) _item;
    List<string> _line;

    public override string ToString() => _text.ToString();

    public void Page(Page page, string kind = null)
    {
        // The title bar: the page's own title view if it has one, else its title.
        var title = string.IsNullOrWhiteSpace(page.Title) ? page.GetType().Name : page.Title;
        if (Shell.GetTitleView(page) is View { IsVisible: true } titleView)
        {
            _line = new List<string>();
            Walk(titleView);
            title = string.Join(" | ", _line);
            _line = null;
        }
        if (kind != null) title = string.IsNullOrWhiteSpace(page.Title) ? kind : $"{kind}: {title}";
        _text.AppendLine($"== {title} ==");
        if (page.IsBusy) Add("(busy)", page);
        foreach (var item in page.ToolbarItems) Add($"[{item.Text}]", item);
        switch (page)
        {
            case ContentPage content:
                Walk(content.Content);
                break;
            case IPageContainer<Page> container when container.CurrentPage != null:
                Page(container.CurrentPage);
                break;
        }
    }

    public void Tabs(Shell shell)
    {
        var sections = shell.CurrentItem?.Items;
        if (sections == null || sections.Count < 2 || !Shell.GetTabBarIsVisible(shell.CurrentPage ?? (BindableObject)shell)) return;
        _text.AppendLine("-- tabs: " + string.Join(" | ", sections.Select(s => s == shell.CurrentItem.CurrentItem ? $"[{s.Title}]" : s.Title)));
    }

    public void Note(string line) => _text.AppendLine(line);

    void Walk(Element element)
    {
        if (element is VisualElement { IsVisible: false } || element == null) return;
        switch (element)
        {
            case Label label:
                Add(label.FormattedText?.ToString() ?? label.Text, label);
                return;
            case Button { Text: null or "", ImageSource: not null } icon:
                // A picture-only button (a close icon) shows as the command that it runs.
                Add(IconName(icon), icon);
                return;
            case Button button:
                Add(IsIcon(button.Text ?? "") ? button.Text : $"[ {button.Text} ]", button, button.Text);
                return;
            case InputView input:
                var value = input is Entry { IsPassword: true } ? new string('*', input.Text?.Length ?? 0) : input.Text;
                Fields.Add(new Spot(input.Placeholder ?? "", input));
                Add($"[{input.Placeholder}: {value}_]", input, input.Placeholder ?? "");
                return;
            case Picker picker:
                // A closed picker shows its choice, then the items that opening it would list.
                Fields.Add(new Spot(picker.Title ?? "", picker));
                Add($"[{picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")} v] ({string.Join(" | ", picker.Items)})", picker, picker.Title);
                return;
            case DatePicker date:
                Fields.Add(new Spot("date", date));
                Add($"[date: {date.Date:yyyy-MM-dd}]", date);
                return;
            case Switch toggle:
                Add(toggle.IsToggled ? "(on)" : "(off)", toggle);
                return;
            case CheckBox check:
                Add(check.IsChecked ? "[x]" : "[ ]", check);
                return;
            case Camera.MAUI.BarcodeImage { Matrix: { } matrix } code:
                // A barcode shows as what a reader finds in its matrix: the format, the size and the text.
                var read = new ZXing.BarcodeReaderGeneric().Decode(Camera.MAUI.CameraView.Frame(matrix));
                Add($"[{read?.BarcodeFormat.ToString() ?? "unreadable"} {matrix.Width}x{matrix.Height}: {read?.Text}]", code);
                return;
            case Image { GestureRecognizers.Count: > 0 } image:
                Add($"[{Picture(image.Source)}]", image);
                return;
            case ImageButton button:
                Add($"[{Picture(button.Source)}]", button);
                return;
            case ActivityIndicator { IsRunning: true } busy:
                Add("(busy)", busy);
                return;
            case GroupableItemsView { IsGrouped: true, ItemsSource: not null } grouped when grouped.ItemsSource.Cast<object>().Any():
                // A grouped list: each group's header (not selectable), then its items.
                foreach (IEnumerable group in grouped.ItemsSource)
                {
                    if (grouped.GroupHeaderTemplate != null) Items(grouped, new[] { group }, grouped.GroupHeaderTemplate, null, header: true);
                    Items(grouped, group, grouped.ItemTemplate, null);
                }
                return;
            case ItemsView items:
                Items(items, items.ItemsSource, items.ItemTemplate, items.EmptyView);
                return;
            case ListView list:
                Items(list, list.ItemsSource, list.ItemTemplate, null);
                return;
            case SwipeView swipe:
                Walk(swipe.Content);
                foreach (var item in swipe.LeftItems.Concat(swipe.RightItems).OfType<SwipeItem>())
                    Add($"[{item.Text}]", item, item.Text);
                return;
        }
        if (element is Layout && BindableLayout.GetItemsSource(element) != null && element is Layout { Children.Count: > 0 } bound)
        {
            foreach (var child in bound.Children.OfType<View>())
                Item(null, child.BindingContext, child);
            return;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Walk(child);
    }

    void Items(Element owner, IEnumerable source, DataTemplate template, object empty, bool header = false)
    {
        var items = source?.Cast<object>().ToList() ?? [];
        if (items.Count == 0)
        {
            if (empty is string text) Add(text, owner);
            else if (empty is View view) Walk(view);
            return;
        }
        var made = ItemViews.GetOrCreateValue(owner);
        foreach (var item in items)
        {
            if (!made.TryGetValue(item, out var view))
            {
                var content = (template is DataTemplateSelector selector ? selector.SelectTemplate(item, owner) : template)?.CreateContent();
                view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = (content as TextCell)?.Text ?? item.ToString() };
                view.BindingContext = item;
                view.Parent = owner;
                made[item] = view;
            }
            Item(header ? null : owner as ItemsView, item, view);
        }
    }

    void Item(ItemsView owner, object item, View view)
    {
        var outer = (_item, _line);
        _item = (owner, item, view);
        _line = new List<string>();
        _depth++;
        Walk(view);
        _depth--;
        var line = string.Join(" · ", _line);
        (_item, _line) = outer;
        if (line.Length > 0) Add(line, view, null, asItem: true);
    }

    /// <summary>A tappable picture shows as its file name.</summary>
    static string Picture(ImageSource source) => source switch
    {
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri?.Segments.LastOrDefault(),
        FontImageSource font when !IsIcon(font.Glyph ?? "") => font.Glyph,
        _ => "image"
    };

    static bool IsIcon(string text) => text.All(c => char.IsWhiteSpace(c) || char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.PrivateUse);

    /// <summary>
    /// An icon (a glyph of an icon font) is drawn only where it can be tapped, under the name of the
    /// command that it runs (SettingsCommand shows as [Settings]).
    /// </summary>
    static string IconName(Element element)
    {
        for (var (e, up) = (element, 0); e != null && up < 3; (e, up) = (e.Parent, up + 1))
        {
            var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap == null && e is not Button) continue;
            var command = tap?.Command ?? (e as Button)?.Command;
            var owner = e.BindingContext;
            var name = command == null ? null : owner?.GetType().GetProperties()
                .FirstOrDefault(p => typeof(ICommand).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0 && p.GetValue(owner) == command)?.Name;
            return $"[{name?.Replace("Command", "") ?? "icon"}]";
        }
        return null;
    }

    void Add(string shown, Element element, string name = null, bool asItem = false)
    {
        if (!string.IsNullOrWhiteSpace(shown) && IsIcon(shown)) (shown, name) = (IconName(element), null);
        if (string.IsNullOrWhiteSpace(shown)) return;
        shown = shown.Trim();
        Spots.Add(new Spot(name ?? shown, element, _item.owner, _item.item, _item.root));
        if (_line != null && !asItem)
        {
            _line.Add(shown.Replace('\n', ' '));
            return;
        }
        var indent = new string(' ', 2 * _depth);
        _text.AppendLine(indent + (asItem ? "- " : "") + shown.Replace("\n", "\n" + indent));
    }
}
