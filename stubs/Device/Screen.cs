// Stand-in for the tablet's screen and touch: renders the shown page or popup as text and acts on its elements.
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Android.Host;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using ZXing.Net.Maui.Controls;

namespace Device;

public class Screen
{
    // One visible element: its shown text, its x:Name and, for a list row, the list and index.
    private record Item(Element Element, string Text, string Name, string Caption = null, ListView List = null, int Row = -1, Cell Cell = null);

    private static readonly ConditionalWeakTable<object, Tuple<DataTemplate, Cell>> cells = new();
    private static readonly Dictionary<Type, FieldInfo[]> namedFields = new();
    private readonly HashSet<Popup> printedPopups = new();
    private string lastPrinted;

    private List<string> lines;
    private List<Item> items;
    private Dictionary<Element, string> names;
    private List<string> rowTexts;
    private string caption;

    private static Popup TopPopup => Popup.OpenPopups.LastOrDefault();

    public void Refresh(bool force)
    {
        var popup = TopPopup;
        var text = string.Join("\n", Render(popup));
        if (force || text != lastPrinted)
        {
            lastPrinted = text;
            if (popup != null)
                printedPopups.Add(popup);
            Program.Print(text);
        }
    }

    public void PopupClosed(Popup popup)
    {
        if (!printedPopups.Remove(popup))
            Program.Print(Render(popup));
        Program.Print("popup closed: " + popup.GetType().Name);
    }

    private List<string> Render(Popup popup)
    {
        Element root = popup ?? (Element)Shell.Current?.CurrentPage;
        lines = [];
        items = [];
        names = [];
        caption = null;
        if (root == null)
            return ["page: (none)"];
        lines.Add((popup != null ? "popup: " : "page: ") + root.GetType().Name);
        Walk(root);
        return lines;
    }

    // Elements of the top popup first, then of the page.
    private List<Item> Visible()
    {
        var all = new List<Item>();
        if (TopPopup is { } popup)
        {
            Render(popup);
            all.AddRange(items);
        }
        Render(null);
        all.AddRange(items);
        return all;
    }

    private void Walk(Element element)
    {
        if (element is VisualElement { IsVisible: false } || ZeroSized(element))
            return;
        foreach (var field in NamedFields(element.GetType()))
            if (field.GetValue(element) is Element named)
                names.TryAdd(named, field.Name);
        var name = !string.IsNullOrEmpty(element.StyleId) ? element.StyleId : names.GetValueOrDefault(element);
        switch (element)
        {
            case Label label:
                var text = LabelText(label);
                if (string.IsNullOrEmpty(text))
                    break;
                if (rowTexts != null)
                    rowTexts.Add(text);
                else
                    lines.Add("  label: " + text);
                items.Add(new Item(label, text, name));
                caption = text;
                break;
            case Entry entry:
                var shown = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                Line("entry:" + (name != null ? " " + name : "") + (string.IsNullOrEmpty(entry.Placeholder) ? "" : $" [{entry.Placeholder}]") + " = " + shown);
                items.Add(new Item(entry, null, name, caption));
                break;
            case Button button:
                Line("button: " + (string.IsNullOrEmpty(button.Text) ? name : button.Text) + (button.IsEnabled ? "" : " (disabled)"));
                items.Add(new Item(button, button.Text, name));
                break;
            case ImageButton imageButton:
                var title = name ?? (imageButton.Source as FileImageSource)?.File;
                Line("button: " + title + (imageButton.IsEnabled ? "" : " (disabled)"));
                items.Add(new Item(imageButton, title, name));
                break;
            case CameraBarcodeReaderView:
                Line("camera");
                items.Add(new Item(element, null, name));
                break;
            case ListView list:
                items.Add(new Item(list, null, name));
                WalkRows(list);
                return;
            default:
                if (name != null || element is View { GestureRecognizers.Count: > 0 })
                    items.Add(new Item(element, null, name));
                break;
        }
        if (element is IVisualTreeElement tree)
            foreach (var child in tree.GetVisualChildren().OfType<Element>().ToList())
                Walk(child);
    }

    // A grid cell of width or height 0 shows nothing.
    private static bool ZeroSized(Element element)
    {
        if (element is not View view || view.Parent is not Grid grid)
            return false;
        int column = Grid.GetColumn(view), row = Grid.GetRow(view);
        return column < grid.ColumnDefinitions.Count && grid.ColumnDefinitions[column].Width is { IsAbsolute: true, Value: 0 }
            || row < grid.RowDefinitions.Count && grid.RowDefinitions[row].Height is { IsAbsolute: true, Value: 0 };
    }

    private void Line(string text)
    {
        if (rowTexts == null)
            lines.Add("  " + text);
    }

    // ListView has no renderer here: each row is built from the template for its item, as the platform's cells would be.
    private void WalkRows(ListView list)
    {
        if (list.ItemsSource == null)
            return;
        var index = 0;
        foreach (var item in list.ItemsSource.Cast<object>().ToList())
        {
            var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
            if (!cells.TryGetValue(item, out var cached) || cached.Item1 != template)
            {
                var cell = template?.CreateContent() as Cell ?? new TextCell { Text = item?.ToString() };
                cell.Parent = list;
                cell.BindingContext = item;
                cells.AddOrUpdate(item, cached = Tuple.Create(template, cell));
            }
            var outer = rowTexts;
            rowTexts = [];
            var start = items.Count;
            if (cached.Item2 is ViewCell { View: { } view })
                Walk(view);
            else if (cached.Item2 is TextCell textCell)
                rowTexts.Add(textCell.Text);
            var row = string.Join(" | ", rowTexts);
            items.Insert(start, new Item((cached.Item2 as ViewCell)?.View ?? (Element)cached.Item2, row, null, null, list, index, cached.Item2));
            rowTexts = outer;
            if (rowTexts != null)
                rowTexts.Add(row);
            else
                lines.Add("  row: " + row);
            index++;
        }
    }

    private static string LabelText(Label label)
    {
        var text = label.Text ?? label.FormattedText?.ToString();
        if (text == null)
            return null;
        if (label.TextType == TextType.Html)
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", " "));
        text = label.TextTransform switch
        {
            TextTransform.Uppercase => text.ToUpper(),
            TextTransform.Lowercase => text.ToLower(),
            _ => text,
        };
        return Regex.Replace(text, @"\s+", " ").Trim();
    }

    private static FieldInfo[] NamedFields(Type type)
    {
        if (!namedFields.TryGetValue(type, out var fields))
            namedFields[type] = fields = type.Assembly.GetName().Name.StartsWith("Microsoft.")
                ? []
                : type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => typeof(Element).IsAssignableFrom(f.FieldType) && !f.Name.StartsWith('<')).ToArray();
        return fields;
    }

    public void Execute(string command, string rest)
    {
        switch (command)
        {
            case "type": Type(rest); break;
            case "tap": Tap(rest); break;
            case "swipe": Swipe(); break;
            case "back": Shell.Current.SendBackButtonPressed(); break;
            case "scan": Scan(rest); break;
            case "quit": MainLoop.Quit(); break;
            default: Program.Print("error: unknown command: " + command); break;
        }
    }

    // type NAME TEXT: NAME is the entry's x:Name, its placeholder or the label just before it (the longest that fits).
    private void Type(string rest)
    {
        var match = Visible()
            .Where(i => i.Element is Entry)
            .SelectMany(i => new[] { i.Name, ((Entry)i.Element).Placeholder, i.Caption }.Where(id => !string.IsNullOrEmpty(id)).Select(id => (i, id)))
            .Where(m => rest == m.id || rest.StartsWith(m.id + " "))
            .OrderByDescending(m => m.id.Length)
            .FirstOrDefault();
        if (match.i == null)
        {
            Program.Print("error: no entry on screen: " + Program.Split(rest).Head);
            return;
        }
        ((Entry)match.i.Element).Text = rest.Length > match.id.Length ? rest[(match.id.Length + 1)..] : "";
    }

    // tap TEXT[ #N]: exact text, then x:Name, then text containing it; #N takes the N-th of those found.
    private void Tap(string target)
    {
        var nth = 1;
        var suffix = Regex.Match(target, @"^(.*) #(\d+)$");
        if (suffix.Success)
            (target, nth) = (suffix.Groups[1].Value, int.Parse(suffix.Groups[2].Value));
        var visible = Visible();
        var found = new[]
        {
            visible.Where(i => i.Text == target),
            visible.Where(i => i.Name == target),
            visible.Where(i => i.Text?.Contains(target, StringComparison.OrdinalIgnoreCase) == true),
        }.Select(m => m.ToList()).FirstOrDefault(m => m.Count > 0);
        if (found == null || found.Count < nth)
        {
            Program.Print("error: not on screen: " + target);
            return;
        }
        // A popup is modal: a touch beside it only closes it, as a tap outside a popup does.
        if (TopPopup is { } popup && !InPopup(found[nth - 1].Element, popup))
        {
            popup.Close();
            return;
        }
        var rows = visible.Where(i => i.List != null).ToDictionary(i => i.Element);
        for (var element = found[nth - 1].Element; element != null; element = element.Parent)
        {
            switch (element)
            {
                case Button button:
                    if (button.IsEnabled)
                        button.SendClicked();
                    return;
                case ImageButton imageButton:
                    if (imageButton.IsEnabled)
                        imageButton.SendClicked();
                    return;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps:
                    foreach (var tap in taps)
                        SendTapped(tap, view);
                    return;
            }
            if (rows.TryGetValue(element, out var row))
            {
                row.List.NotifyRowTapped(row.Row, row.Cell);
                return;
            }
        }
        Program.Print("error: nothing to tap at: " + target);
    }

    private static bool InPopup(Element element, Popup popup)
    {
        for (; element != null; element = element.Parent)
            if (element == popup)
                return true;
        return false;
    }

    private static void SendTapped(TapGestureRecognizer tap, View view)
    {
        var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);
        send.Invoke(tap, [view, null]);
    }

    // swipe: a right swipe on the first view that listens for one.
    private void Swipe()
    {
        foreach (var view in Visible().Select(i => i.Element).OfType<View>())
            if (view.GestureRecognizers.OfType<SwipeGestureRecognizer>().FirstOrDefault(s => s.Direction.HasFlag(SwipeDirection.Right)) is { } swipe)
            {
                swipe.SendSwiped(view, SwipeDirection.Right);
                return;
            }
        Program.Print("error: nothing to swipe");
    }

    // scan FILE: a binary PGM (P5) image shown to the camera view on screen; frames come on the camera's own thread.
    private void Scan(string path)
    {
        if (Visible().Select(i => i.Element).OfType<CameraBarcodeReaderView>().FirstOrDefault() is not { } camera)
        {
            Program.Print("error: no camera view");
            return;
        }
        var (pixels, width, height) = ReadPgm(path);
        Task.Run(() => camera.HandleFrame(pixels, width, height)).ContinueWith(t => Program.PrintError(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
    }

    private static (byte[] Pixels, int Width, int Height) ReadPgm(string path)
    {
        var bytes = File.ReadAllBytes(path);
        var pos = 0;
        string Token()
        {
            while (true)
            {
                while (pos < bytes.Length && char.IsWhiteSpace((char)bytes[pos]))
                    pos++;
                if (pos < bytes.Length && bytes[pos] == '#')
                    while (pos < bytes.Length && bytes[pos] != '\n')
                        pos++;
                else
                    break;
            }
            var start = pos;
            while (pos < bytes.Length && !char.IsWhiteSpace((char)bytes[pos]))
                pos++;
            return System.Text.Encoding.ASCII.GetString(bytes, start, pos - start);
        }
        if (Token() != "P5")
            throw new InvalidDataException("not a binary PGM (P5): " + path);
        int width = int.Parse(Token()), height = int.Parse(Token()), max = int.Parse(Token());
        if (max > 255)
            throw new InvalidDataException("16-bit PGM not supported: " + path);
        pos++;
        return (bytes.AsSpan(pos, width * height).ToArray(), width, height);
    }
}
