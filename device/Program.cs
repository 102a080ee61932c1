// The phone's part: boots SecurityAlarm on the stand-in device with its data in a folder of its own
// (the first argument, else ./phone-data), reads one command a line, and after each prints the
// screen and what is new among toasts, notifications, dialogs and SMS.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Host;
using Android.Views;
using Android.Widget;

// Each input line is matched by its first word and word count to one Device call. Print then waits
// for the app to settle and writes the screen. The five counters hold how many entries of each
// device list were already written, so each Print shows only what arrived since the last one.
// Errors the device raises for bad input print as a line starting with !, and the loop goes on;
// any other exception ends the program.
const string Help = @"commands:
  tap ID                 tap a button, image button or text
  type ID TEXT           type TEXT into a field (replacing what it holds)
  submit ID              the keyboard's action key in a field
  select ID N            choose position N (from 0) of a spinner
  row LIST N             tap row N (from 0) of a list
  rowtap LIST N ID       tap the button ID in row N of a list
  back | up | menu ID    the back key, the up arrow, an item of the screen's menu
  tab TAG                switch to a tab
  ok [TEXT] | cancel     answer the open dialog (TEXT for a prompt)
  sms FROM TEXT          the phone receives an SMS from FROM (a long one in parts, as the network splits it)
  start ACTIVITY         open one of the app's screens by its class name
  (empty line)           show the screen again
  help | quit";

// Boot returns once the launcher screen has settled, so the first Print already shows it. Without
// an argument, the data goes under the working directory, not beside the program.
var device = Device.Boot(Assembly.Load("SecurityAlarm"), args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "phone-data"));
int toasts = 0, notifications = 0, sent = 0, opened = 0, errors = 0;
Console.WriteLine(Help);
Print();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Rest splits into at most from+1 pieces, so the last piece keeps its own spacing: for "sms
    // 555 see you  soon", Rest(2) gives "see you  soon" with the double space that words would
    // lose.
    string Rest(int from) => string.Join(" ", line.Trim().Split(' ', from + 1, StringSplitOptions.RemoveEmptyEntries).Skip(from));
    Console.WriteLine("> " + line.Trim());
    // Only the exceptions the device throws for a missing id, a disabled view, an open dialog or a
    // bad position are caught, along with int.Parse's FormatException. The screen is still printed
    // afterwards.
    try
    {
        switch (words.FirstOrDefault())
        {
            case null: break;
            case "quit": case "exit": device.Stop(); return;
            case "help": Console.WriteLine(Help); break;
            case "tap" when words.Length == 2: device.Tap(words[1]); break;
            // With no text after the id, Rest(2) is empty, so "type ID" alone clears the field.
            case "type" when words.Length >= 2: device.Type(words[1], Rest(2)); break;
            case "submit" when words.Length == 2: device.Submit(words[1]); break;
            case "select" when words.Length == 3: device.Select(words[1], int.Parse(words[2])); break;
            case "row" when words.Length == 3: device.TapRow(words[1], int.Parse(words[2])); break;
            case "rowtap" when words.Length == 4: device.TapInRow(words[1], int.Parse(words[2]), words[3]); break;
            case "back" when words.Length == 1: device.Back(); break;
            case "up" when words.Length == 1: device.Up(); break;
            case "menu" when words.Length == 2: device.Menu(words[1]); break;
            case "tab" when words.Length == 2: device.Tab(words[1]); break;
            case "ok": device.Answer(true, words.Length > 1 ? Rest(1) : null); break;
            case "cancel" when words.Length == 1: device.Answer(false); break;
            case "sms" when words.Length >= 3: device.ReceiveSms(words[1], Rest(2)); break;
            case "start" when words.Length == 2: device.Start(words[1]); break;
            // Also reached when a known command has the wrong number of words; continue skips
            // Print, since nothing was asked of the device.
            default: Console.WriteLine("! unknown command (help lists them)"); continue;
        }
    }
    catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException)
    {
        Console.WriteLine("! " + e.Message);
    }
    Print();
}

void Print()
{
    // Waits until posted work and async methods started by the command are done, so what follows
    // reads the settled app.
    device.WaitIdle();
    Console.WriteLine(device.Top == null ? "[the app shows no screen]" : "[" + device.Title + "]");
    foreach (var (id, view) in device.Screen())
        Console.WriteLine("  " + id + " " + view.GetType().Name + Describe(view));
    if (device.Tabs != null)
        Console.WriteLine("  tabs: " + string.Join("  ", device.Tabs.Select(t => t.Tag + " (" + t.Label + ")")));
    foreach (var d in device.Dialogs)
        Console.WriteLine("  dialog " + d.Kind + " \"" + d.Title + "\": " + d.Message + " [ok: " + d.OkText + (d.CancelText == null ? "" : ", cancel: " + d.CancelText) + "]");
    // The app's worker threads add to these lists under the same lock; Skip over the count printed
    // last time leaves only new entries.
    lock (device.Toasts)
        foreach (var t in device.Toasts.Skip(toasts)) Console.WriteLine("+ toast " + t.Type + ": " + t.Title + " - " + t.Text);
    lock (device.Notifications)
        foreach (var n in device.Notifications.Skip(notifications)) Console.WriteLine("+ notification: " + n.Title + " | " + n.Text + " | " + n.Ticker);
    lock (device.Outbox)
        foreach (var s in device.Outbox.Skip(sent)) Console.WriteLine("+ sms to " + s.To + ": " + s.Text);
    lock (device.Opened)
        foreach (var o in device.Opened.Skip(opened)) Console.WriteLine("+ opened " + o);
    lock (device.Errors)
        foreach (var e in device.Errors.Skip(errors)) Console.WriteLine("! the app failed: " + e);
    (toasts, notifications, sent, opened, errors) = (device.Toasts.Count, device.Notifications.Count, device.Outbox.Count, device.Opened.Count, device.Errors.Count);
}

static string Describe(View view)
{
    // The first matching case wins. A spinner lists every adapter position with its row's text and
    // stars the selected one, as in " 0:Off *1:On".
    var text = view switch
    {
        TextView t => " \"" + t.Text + "\"" + (t.Error == null ? "" : " error: " + t.Error),
        ImageView i => " image: " + (i.Drawable?.Name ?? "none"),
        Spinner s => " " + string.Join(" ", Enumerable.Range(0, s.Adapter?.Count ?? 0)
            .Select(n => (n == s.SelectedItemPosition ? "*" : "") + n + ":" + ((TextView)s.Adapter.GetView(n, null, s)).Text)),
        _ => ""
    };
    return text + (view.Enabled ? "" : " (disabled)");
}
