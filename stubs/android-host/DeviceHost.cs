// The Android host stand-in: plays the device for the Android head. It gives the app the backend's address,
// reads the app's manifest, starts its launcher activity, and after each step (once the app is idle) prints
// the screen as text; then it reads the user's commands from standard input (see Usage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Acx.Forms.Barcode.Pcl;
using Android.App;
using Android.Gms.Maps;
using Android.Locations;
using Android.StandIn;
using AndroidX.Work;
using GalmeLio.Core.Settings.Network;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

namespace AndroidHost;

/// <summary>
/// Main reads the backend address and Run hands standard input and output to a Session on a thread
/// of its own, so the process ends only after the session has ended.
/// </summary>
public static class DeviceHost
{
    /// <summary>
    /// Printed when the session starts and after any unknown verb; each verb here has a case in
    /// Session.Do, which splits off the first word.
    /// </summary>
    public const string Usage = "commands: tap <x:Name or text> | type <x:Name or placeholder> <text> | pick <list x:Name or index> <item index> | " +
        "answer <button text> | scan <code> | gps <lat> <lon> | net on|off | deny location|camera | work | back | quit";

    public static int Main(string[] args)
    {
        // The address is the word after "--api". If the flag is missing or is the last argument,
        // the local default is used: for args {"--api"}, at is 0 and at + 1 is not below 1.
        var at = Array.IndexOf(args, "--api");
        Run(Console.In, Console.Out, at >= 0 && at + 1 < args.Length ? args[at + 1] : "http://127.0.0.1:5080");
        return 0;
    }

    /// <summary>Runs the app on a device thread of its own (the UI thread) until "quit" or the end of the input.</summary>
    public static void Run(TextReader input, TextWriter output, string api)
    {
        // The stack is 16 * 1024 * 1024 = 16,777,216 bytes. The element-tree walks below (Shown,
        // Descendants) recurse once per level, and they run on this thread.
        var device = new Thread(() => new Session(output).Play(input, api), 16 * 1024 * 1024) { Name = "main" };
        device.Start();
        // Blocks until Play returns, which happens on "quit" or at the end of the input.
        device.Join();
    }
}

/// <summary>
/// Holds what has already been printed of the outside apps and the dialer, so each screen reports
/// only what is new since the last one.
/// </summary>
sealed class Session
{
    readonly TextWriter output;
    /// <summary>
    /// The number of AndroidDevice.OutsideApps entries already printed.
    /// </summary>
    int outsideAppsShown;
    /// <summary>
    /// The last dialed number already printed.
    /// </summary>
    string dialed;

    public Session(TextWriter output) => this.output = output;

    /// <summary>
    /// The backend root and the proxy are set first, then the manifest is read, then this thread
    /// becomes the UI thread, and only then is the launcher started.
    /// </summary>
    public void Play(TextReader input, string api)
    {
        BaseNetworkService.SetGlobalRoot(api);
        System.Net.Http.HttpClient.DefaultProxy = Connectivity.Proxy; // net off cuts the app's requests
        var app = Assembly.Load("GalmeLio.Droid");
        using (var stream = app.GetManifestResourceStream("AndroidManifest.xml"))
        {
            // The package attribute has no namespace, but label and versionName are in the android
            // namespace. A missing versionName gives null, because the string conversion of a null
            // XAttribute is null.
            var manifest = XDocument.Load(stream).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            AndroidDevice.PackageName = (string)manifest.Attribute("package");
            // The label is kept as it was when there is no application element or no label on it.
            AndroidDevice.Label = (string)manifest.Element("application")?.Attribute(android + "label") ?? AndroidDevice.Label;
            AppInfo.VersionString = (string)manifest.Attribute(android + "versionName");
        }
        // This is called on the session thread before the launch, so the launcher starts after it.
        AndroidDevice.BecomeUiThread();
        // First throws when no type is a MainLauncher activity. When there are several, the first
        // in GetTypes order is taken.
        var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        output.WriteLine(DeviceHost.Usage);
        // The launch is itself a Step, so the first screen is printed once the app is idle.
        Step("launch " + launcher.Name, () => Activity.Launch(launcher));
        // The input ends at null or at a line that trims to "quit". Blank lines and lines starting
        // with # are skipped and print nothing.
        for (var line = input.ReadLine(); line != null && line.Trim() != "quit"; line = input.ReadLine())
            if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                Step(line.Trim(), () => Do(line.Trim()));
        // The app's process is ended even when the input simply runs out.
        AndroidDevice.EndProcess();
        output.Flush();
    }

    /// <summary>A GPS fix reaches the screen after the app's throttling (about a second).</summary>
    int settleMs;

    /// <summary>
    /// Every command prints a screen, whether it succeeded or not. An exception from the action is
    /// printed as "! error: ..." and the session goes on.
    /// </summary>
    void Step(string command, Action action)
    {
        // It is reset here so that only a gps command in this same step makes the idle wait last
        // at least 2500 ms.
        settleMs = 0;
        output.WriteLine("> " + command);
        try { action(); }
        catch (Exception e) { Say("error: " + e); }
        // A false result prints "(still busy)", but the screen is printed anyway.
        if (!AndroidDevice.RunUntilIdle(minMs: settleMs))
            Say("(still busy)");
        PrintScreen();
        output.Flush();
    }

    void Say(string text) => output.WriteLine("! " + text);

    void Do(string line)
    {
        var space = line.IndexOf(' ');
        var verb = space < 0 ? line : line.Substring(0, space);
        var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (verb)
        {
            // tap takes the whole rest, so a target made of several words, such as a button text,
            // still matches.
            case "tap": WaitFor(() => Tap(rest)); break;
            case "type": WaitFor(() => Type(words)); break;
            case "pick": WaitFor(() => Pick(words)); break;
            case "answer": // one without buttons goes by itself
                // Only the last dialog that has choices is answered. A false or missing answer
                // returns a reason, so WaitFor tries again.
                WaitFor(() => AlertDialog.Showing.LastOrDefault(d => d.Choices.Any())?.Answer(rest) == true ? null : "no dialog offers " + rest);
                break;
            case "scan": WaitFor(() => BarcodeScanner.Scan(rest) ? null : "no scanner on screen took the code"); break;
            // Two numbers parsed in the invariant culture are needed; any other gps line falls
            // through to the unknown-command case.
            case "gps" when words.Length == 2 && double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                    && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon):
                LocationManager.Fix(lat, lon);
                settleMs = 2500;
                break;
            // Any word other than "off" turns the network on. Setting the same access again raises
            // no event.
            case "net": Connectivity.SetNetworkAccess(rest == "off" ? NetworkAccess.None : NetworkAccess.Internet); break;
            case "deny" when rest == "camera": Permissions.SetDenied<Permissions.Camera>(true); break;
            // Location denies both location permissions, and the denial stays in the data folder
            // across restarts. Any other word after deny is an unknown command.
            case "deny" when rest == "location":
                Permissions.SetDenied<Permissions.LocationWhenInUse>(true);
                Permissions.SetDenied<Permissions.LocationAlways>(true);
                break;
            case "work":
                // Each run piece of work is printed on a line of its own.
                var ran = WorkManager.RunEnqueued();
                if (ran.Count == 0) Say("no work enqueued");
                ran.ForEach(r => Say("work " + r));
                break;
            case "back":
                // back is refused while the app is closed or while a dialog with buttons is open.
                if (Blocked() is string blocked) Say(blocked);
                else Activity.Foreground.OnBackPressed();
                break;
            default: Say("unknown command; " + DeviceHost.Usage); break;
        }
    }

    /// <summary>As a person waits for the screen: a command whose target is not there yet (the app is on its way, its own
    /// short delays are not work that the idle check sees) is tried again while the app runs, up to 10 s; then
    /// it says why it could not be done.</summary>
    void WaitFor(Func<string> attempt)
    {
        // An attempt returns null when it is done, or else a reason. The app runs for up to 100 ms
        // between attempts. After more than 10 s the last reason is printed and the command is
        // dropped.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (var why = attempt(); why != null; why = attempt())
        {
            if (clock.ElapsedMilliseconds > 10000)
            {
                Say(why);
                return;
            }
            AndroidDevice.RunUntilIdle(maxMs: 100);
        }
    }

    // ---- what the user can reach: the page on top (a popup, a modal page, else the main page)

    static Page TopPage => Platform.VisiblePages().LastOrDefault();

    /// <summary>
    /// An invisible element hides everything under it. A cell's contents are not walked here; Tap
    /// and PrintPage open ViewCell views themselves.
    /// </summary>
    static IEnumerable<Element> Shown(Element element)
    {
        if (element is VisualElement v && !v.IsVisible) yield break;
        yield return element;
        if (element is Cell) yield break;
        foreach (var child in element.ChildElements().SelectMany(Shown))
            yield return child;
    }

    /// <summary>The x:Name of the elements of a page: the fields of the app's XAML classes that hold them.</summary>
    static Dictionary<Element, string> Names(Page page)
    {
        // The page and all its descendants, visible or not, are scanned. For each holder, its own
        // and inherited fields are read up to the Xamarin.Forms types. A field counts when it
        // holds an element other than the holder itself. TryAdd keeps the first name found, and
        // the page is scanned first.
        var names = new Dictionary<Element, string>();
        foreach (var holder in page.Descendants().Prepend(page))
            for (var t = holder.GetType(); t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(holder) is Element e && e != holder)
                        names.TryAdd(e, field.Name);
        return names;
    }

    /// <summary>
    /// Falls back to StyleId when no field holds the element.
    /// </summary>
    static string NameOf(Element e, Dictionary<Element, string> names) => names.TryGetValue(e, out var n) ? n : e.StyleId;

    /// <summary>
    /// A label without Text gives the joined text of its spans. A menu item without text gives its
    /// icon file.
    /// </summary>
    static string TextOf(Element e) => e switch
    {
        Label l => l.Text ?? string.Concat(l.FormattedText?.Spans.Select(s => s.Text) ?? Enumerable.Empty<string>()),
        Button b => b.Text,
        MenuItem m => m.Text ?? (m.IconImageSource as FileImageSource)?.File,
        TextCell c => c.Text,
        _ => null,
    };

    /// <summary>
    /// Returns null when a command may act; otherwise it returns the reason.
    /// </summary>
    static string Blocked() =>
        Activity.Foreground == null ? "the app is closed" : AlertDialog.Showing.LastOrDefault()?.Choices.Any() == true ? "a dialog is open: answer it" : null;

    string Tap(string target)
    {
        // The blocking reason goes back to WaitFor, so the tap is retried until the dialog is gone
        // or the 10 s run out.
        if (Blocked() is string blocked) return blocked;
        // With no visible page, the tap counts as done and nothing is tapped.
        if (TopPage is not Page page) return null;
        var names = Names(page);
        // The compared string is trimmed and case is ignored; a null name or text never matches.
        bool Match(string s) => string.Equals(s?.Trim(), target, StringComparison.OrdinalIgnoreCase);
        var shown = Shown(page).ToList();
        // Each ViewCell is listed first, then its visible view tree, so names and texts inside
        // list rows can be tapped.
        var reachable = shown.SelectMany(e => e is ViewCell c ? Shown(c.View).Prepend(c) : new[] { e }).ToList();
        // A name match wins over a text match. The word "switch" is used only when exactly one
        // Switch is reachable.
        var element = reachable.FirstOrDefault(e => Match(NameOf(e, names))) ?? reachable.FirstOrDefault(e => Match(TextOf(e)))
            ?? (Match("switch") && reachable.OfType<Switch>().Count() == 1 ? reachable.OfType<Switch>().First() : null); // the only switch on screen
        if (element == null)
        {
            // Markers are matched by the string form of their icon, on maps whose container
            // renders a shown element. When nothing matches, the default tuple has a null Map.
            var marker = MapsOn(shown).SelectMany(m => m.Markers.Select(k => (Map: m, Marker: k))).FirstOrDefault(k => Match(k.Marker.Icon?.ToString()));
            if (marker.Map == null) return "nothing on screen is called " + target;
            marker.Map.Click(marker.Marker);
            return null;
        }
        // Buttons and menu items fire at once, and a switch flips its state.
        switch (element)
        {
            case Button b: b.SendClicked(); return null;
            case MenuItem m: m.Activate(); return null;
            case Switch s: s.IsToggled = !s.IsToggled; return null;
        }
        // Other elements hand the tap to the nearest ancestor below the page that has a tap
        // recognizer, or to a ListView cell as a row tap. For example, a plain label in a ViewCell
        // with no recognizer taps its row.
        for (var e = element; e != null && e != page; e = e.Parent)
        {
            if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
            {
                tap.SendTapped(v);
                return null;
            }
            if (e is Cell cell && cell.Parent is ListView list)
            {
                list.NotifyRowTapped(list.TemplatedItems.ToList().IndexOf(cell));
                return null;
            }
        }
        // The message is printed, but null is returned, so WaitFor does not retry.
        Say("nothing happens on a tap on " + target);
        return null;
    }

    /// <summary>
    /// The longest leading words that name an entry, by x:Name or by placeholder, are taken as the
    /// target, and the remaining words are the text. For "type user name bob", n = 2 tries "user
    /// name", which gets "bob". At least one word is always left as text.
    /// </summary>
    string Type(string[] words)
    {
        if (Blocked() is string blocked) return blocked;
        if (TopPage is not Page page) return null;
        var names = Names(page);
        var entries = Shown(page).OfType<InputView>().ToList();
        for (var n = words.Length - 1; n >= 1; n--)
        {
            var target = string.Join(' ', words.Take(n));
            var entry = entries.FirstOrDefault(e => string.Equals(NameOf(e, names), target, StringComparison.OrdinalIgnoreCase))
                ?? entries.FirstOrDefault(e => string.Equals(e.Placeholder, target, StringComparison.OrdinalIgnoreCase));
            if (entry == null) continue;
            entry.Text = string.Join(' ', words.Skip(n));
            (entry as Entry)?.SendCompleted();
            return null;
        }
        // With no entry or with several, a reason is returned and the command is retried. With
        // exactly one entry, all the words are its text.
        if (entries.Count != 1) return "no entry on screen is called so";
        entries[0].Text = string.Join(' ', words); // the only entry on screen
        return null;
    }

    string Pick(string[] words)
    {
        if (Blocked() is string blocked) return blocked;
        // A line with fewer than two words counts as done and does nothing.
        if (TopPage is not Page page || words.Length < 2) return null;
        var names = Names(page);
        var lists = Shown(page).OfType<ListView>().ToList();
        // A list is found by name first, else by its position among the shown lists, starting at
        // 0.
        var list = lists.FirstOrDefault(l => string.Equals(NameOf(l, names), words[0], StringComparison.OrdinalIgnoreCase))
            ?? (int.TryParse(words[0], out var i) && i >= 0 && i < lists.Count ? lists[i] : null);
        if (list == null || !int.TryParse(words[1], out var item) || item < 0 || item >= list.TemplatedItems.Count)
            return "no such list item";
        // A recognizer that covers the whole row is tapped as the user would tap it; otherwise the
        // list reports a row tap at that index.
        if (RowGesture(list.TemplatedItems[item]) is (TapGestureRecognizer tap, View view))
            tap.SendTapped(view);
        else
            list.NotifyRowTapped(item);
        return null;
    }

    /// <summary>A tap recognizer that covers the whole row: on the cell's view, or down its only children.</summary>
    static (TapGestureRecognizer, View) RowGesture(Cell cell)
    {
        // The walk goes down from the ViewCell's view while each level has exactly one View child,
        // and it stops at the first tap recognizer. A cell that is not a ViewCell gives (null,
        // null).
        for (var view = (cell as ViewCell)?.View; view != null; view = Only(view.ChildElements().OfType<View>().ToList()))
            if (view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                return (tap, view);
        return (null, null);
    }

    static View Only(List<View> views) => views.Count == 1 ? views[0] : null;

    // ---- the screen as text

    static IEnumerable<GoogleMap> MapsOn(List<Element> shown) =>
        GoogleMap.All.Where(m => m.Container?.Parent is IVisualElementRenderer r && shown.Contains(r.Element));

    /// <summary>
    /// The screen is printed in this order: the visible pages, the open dialogs, the outside apps
    /// started since the last screen, a changed dialer number, and then a blank line that ends the
    /// screen.
    /// </summary>
    void PrintScreen()
    {
        if (Activity.Foreground == null)
            output.WriteLine("(the app is closed)");
        else foreach (var page in Platform.VisiblePages())
            PrintPage(page);
        // For each dialog, the title, the message and the bracketed choices are printed on one
        // line, leaving out the empty ones.
        foreach (var dialog in AlertDialog.Showing)
            output.WriteLine("dialog: " + string.Join(" ", new[] { dialog.Title, dialog.Message, string.Concat(dialog.Choices.Select(c => $"[{c}]")) }
                .Where(t => !string.IsNullOrEmpty(t))));
        // Entries before outsideAppsShown were printed on an earlier screen, so they are skipped.
        lock (AndroidDevice.OutsideApps)
            foreach (var app in AndroidDevice.OutsideApps.Skip(outsideAppsShown))
                output.WriteLine("outside app started: " + app);
        outsideAppsShown = AndroidDevice.OutsideApps.Count;
        // The number is printed only when it changes, so dialing the same number twice prints it
        // once.
        if (PhoneDialer.LastNumber != dialed)
            output.WriteLine("dialer opened: " + (dialed = PhoneDialer.LastNumber));
        output.WriteLine();
    }

    void PrintPage(Page page)
    {
        var names = Names(page);
        var shown = Shown(page).ToList();
        var kind = page is Rg.Plugins.Popup.Pages.PopupPage ? "popup" : null;
        // For a PopupPage of type X with no title and no StyleId, the header is "== popup [X]".
        output.WriteLine($"== {string.Join(" ", new[] { kind, page.Title }.Where(t => !string.IsNullOrEmpty(t)))} [{page.GetType().Name}{(page.StyleId == null ? "" : " " + page.StyleId)}]");
        foreach (var e in shown)
        {
            var name = NameOf(e, names);
            var label = name == null ? "" : " " + name;
            switch (e)
            {
                case Label l when !string.IsNullOrWhiteSpace(TextOf(l)):
                    output.WriteLine($"label{label}: {TextOf(l)}");
                    break;
                case InputView i:
                    // A password shows one star per character of its text; null text shows as "".
                    var text = i is Entry { IsPassword: true } ? new string('*', i.Text?.Length ?? 0) : i.Text;
                    output.WriteLine($"entry{label}: \"{text}\" ({i.Placeholder})");
                    break;
                case Button b:
                    output.WriteLine($"button{label}: {b.Text}{(b.IsEnabled ? "" : " (disabled)")}");
                    break;
                case Switch s:
                    output.WriteLine($"switch{label}: {(s.IsToggled ? "on" : "off")}");
                    break;
                // The indicator is printed only while it is running.
                case ActivityIndicator { IsRunning: true }:
                    output.WriteLine("busy");
                    break;
                case ListView list:
                    // Each row shows the visible texts of its cell or its cell's view, joined by "
                    // | ", with button texts in brackets; rows are numbered from 0 as pick
                    // expects.
                    output.WriteLine($"list{label}: {list.TemplatedItems.Count} items");
                    var index = 0;
                    foreach (var cell in list.TemplatedItems)
                        output.WriteLine($"  [{index++}] " + string.Join(" | ", Shown(cell is ViewCell vc ? vc.View : cell)
                            .Select(c => c is Button b ? $"[{b.Text}]" : TextOf(c)).Where(t => !string.IsNullOrWhiteSpace(t))));
                    break;
            }
        }
        // Toolbar items show their text, or their icon file when they have no text.
        var toolbar = shown.OfType<ToolbarItem>().ToList();
        if (toolbar.Count > 0)
            output.WriteLine("toolbar: " + string.Concat(toolbar.Select(t => $"[{t.Text ?? (t.IconImageSource as FileImageSource)?.File}]")));
        // Only visible markers are listed, each with its icon and position.
        foreach (var map in MapsOn(shown))
            output.WriteLine($"map: camera {map.Camera.Target} zoom {map.Camera.Zoom:0.#}; markers: " +
                string.Join("; ", map.Markers.Where(m => m.Visible).Select(m => $"{m.Icon} at {m.Position}")));
    }
}
