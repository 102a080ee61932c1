// Stand-in for the phone itself (no Android runs here): it boots the app from its manifest and
// attributes, runs activities, services and receivers on one main thread, keeps the outbox, the
// notifications, toasts and open dialogs, and lets a person or a test tap, type, answer and send
// it SMS. Used by the host under device/ and by the tests.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using StackTrace = System.Diagnostics.StackTrace;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public record Toast(string Type, string Title, string Text);

    public record Dialog(string Kind, string Title, string Message, string OkText, string CancelText, Action<bool, string> Close);

    public sealed class Device
    {
        const string SmsReceived = "android.provider.Telephony.SMS_RECEIVED";

        readonly Looper looper = new Looper();
        readonly Assembly app;
        readonly List<string> permissions;
        readonly List<Activity> stack = new List<Activity>();
        readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        readonly List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> receivers = new List<(Context, BroadcastReceiver, IntentFilter)>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        int starts;

        public static Device Current { get; private set; }

        public string PackageName { get; }
        public Resources Resources { get; }
        public AssetManager Assets { get; } = new AssetManager();

        public List<(string To, string Text)> Outbox { get; } = new List<(string, string)>();
        public List<Notification> Notifications { get; } = new List<Notification>();
        public List<Toast> Toasts { get; } = new List<Toast>();
        /// <summary>Implicit intents the phone opened in another app (browser, mail).</summary>
        public List<Intent> Opened { get; } = new List<Intent>();
        public List<Exception> Errors => looper.Errors;
        public IReadOnlyList<Dialog> Dialogs { get { lock (dialogs) return dialogs.ToList(); } }
        public View Focused { get; internal set; }
        public IReadOnlyCollection<Type> Services => services.Keys;

        Device(Assembly app)
        {
            this.app = app;
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root;
            PackageName = (string)manifest.Attribute("package");
            permissions = manifest.Elements("uses-permission").Select(e => (string)e.Attribute(LayoutInflater.AndroidNs + "name")).ToList();
            Resources = new Resources(app.GetType(app.GetCustomAttribute<ResourceDesignerAttribute>().FullName));
        }

        /// <summary>Starts the app as a phone does, with its data (the home folder, whose Documents
        /// holds the database) in dataFolder, and returns when its first screen has settled.</summary>
        public static Device Boot(Assembly app, string dataFolder)
        {
            Current?.looper.Stop();
            var home = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            var device = Current = new Device(app);
            device.Act(() =>
            {
                var type = app.GetTypes().FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute)));
                var application = type == null ? new Application() : (Application)Activator.CreateInstance(type);
                Application.Context = application;
                application.OnCreate();
                device.StartActivity(new Intent(application, app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
            });
            return device;
        }

        /// <summary>The app's process ends; work already handed to other threads is not stopped.</summary>
        public void Stop() => looper.Stop();

        // ---- what the screen shows

        public Activity Top => stack.LastOrDefault();

        public string Title => Top?.Title;

        public IReadOnlyList<TabHost.TabSpec> Tabs => (Top as TabActivity)?.TabHost?.Tabs;

        /// <summary>The shown views that have an id, by id name; list rows as list[row].id.</summary>
        public IEnumerable<(string Id, View View)> Screen() => Top?.Content == null ? Enumerable.Empty<(string, View)>() : Walk(Top.Content, "");

        IEnumerable<(string, View)> Walk(View view, string prefix)
        {
            if (view.Visibility == ViewStates.Gone)
                yield break;
            var name = view.Id == 0 ? null : prefix + IdName(view.Id);
            if (name != null)
                yield return (name, view);
            var children = (view as ViewGroup)?.Children ?? new List<View>();
            for (int i = 0; i < children.Count; i++)
                foreach (var shown in Walk(children[i], view is ListView ? name + "[" + i + "]." : prefix))
                    yield return shown;
        }

        public string IdName(int id) =>
            typeof(Android.Resource.Id).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name.ToLower() ?? Resources.Name("Id", id);

        public T Find<T>(string id) where T : View =>
            Top?.Content?.Find(IdOf(id)) as T ?? throw new ArgumentException("no " + typeof(T).Name + " " + id + " on this screen");

        static int IdOf(string name)
        {
            try { return Current.Resources.Id("Id", name); }
            catch (Resources.NotFoundException) { throw new ArgumentException("no id " + name); }
        }

        // ---- what a person does

        public void Tap(string id) => Act(() => Click(Find<View>(id), id));

        public void Type(string id, string text) => Act(() => Usable(Find<EditText>(id), id).Type(text));

        /// <summary>The keyboard's action key in a field.</summary>
        public void Submit(string id) => Act(() => Usable(Find<EditText>(id), id).PerformEditorAction());

        public void Select(string id, int position) => Act(() =>
        {
            var spinner = Usable(Find<Spinner>(id), id);
            spinner.SetSelection(position >= 0 && position < spinner.Adapter.Count ? position : throw new ArgumentException("no position " + position + " in " + id));
        });

        public void TapRow(string list, int row) => Act(() => Row(list, row).list.PerformItemClick(row));

        public void TapInRow(string list, int row, string id) => Act(() =>
            Click(Row(list, row).row.Find(IdOf(id)) ?? throw new ArgumentException("no " + id + " in the row"), id));

        public void Back() => Act(() => { Modal(); Top?.OnBackPressed(); });

        public void Up() => Act(() =>
        {
            Modal();
            if (Top?.ActionBar.HomeAsUp != true)
                throw new ArgumentException("this screen has no up arrow");
            Top.OnMenuItemSelected(0, new Views.MenuItem(Android.Resource.Id.Home, "up"));
        });

        public void Menu(string id) => Act(() =>
        {
            Modal();
            var item = Top?.Menu.Items.FirstOrDefault(i => i.ItemId == IdOf(id)) ?? throw new ArgumentException("no menu item " + id);
            Top.OnMenuItemSelected(0, item);
        });

        public void Tab(string tag) => Act(() =>
        {
            Modal();
            var host = (Top as TabActivity)?.TabHost ?? throw new ArgumentException("this screen has no tabs");
            host.SetCurrentTab(host.Tabs.ToList().FindIndex(t => t.Tag == tag) is int i && i >= 0 ? i : throw new ArgumentException("no tab " + tag));
        });

        /// <summary>Answers the dialog on top: OK (with the typed text for a prompt) or cancel.</summary>
        public void Answer(bool ok, string text = null) => Act(() =>
        {
            Dialog dialog;
            lock (dialogs)
            {
                dialog = dialogs.LastOrDefault() ?? throw new ArgumentException("no dialog is open");
                dialogs.Remove(dialog);
            }
            dialog.Close(ok, text);
        });

        /// <summary>Starts one of the app's activities by its class name, as a launcher shortcut would.</summary>
        public void Start(string activity) => Act(() => StartActivity(new Intent(Application.Context,
            app.GetTypes().FirstOrDefault(t => t.Name == activity && t.IsDefined(typeof(ActivityAttribute))) ?? throw new ArgumentException("no activity " + activity))));

        /// <summary>An SMS arrives: SMS_RECEIVED goes to the receivers registered for it, with the
        /// context that registered each. IncomingSms's manifest entry is not exported, so the system
        /// broadcast does not reach it that way. A long message comes in parts, one PDU each, as
        /// the network splits it: 153 characters a part for plain (ASCII) text over 160, else 67
        /// over 70.</summary>
        public void ReceiveSms(string from, string body) => Act(() =>
        {
            if (!permissions.Contains("android.permission.RECEIVE_SMS"))
                return;
            bool plain = body.All(c => c < 128);
            int part = plain ? (body.Length > 160 ? 153 : 160) : (body.Length > 70 ? 67 : 70);
            var pdus = body.Chunk(part).Select(chars => new string(chars)).DefaultIfEmpty("")
                .Select(text => new Java.Lang.Object(SmsMessage.Pdu(from, text))).ToArray();
            var intent = new Intent(SmsReceived)
                .PutExtra("pdus", (object)new Java.Lang.Object(pdus))
                .PutExtra("format", (object)"3gpp");
            // Receivers get the broadcast at once, one after another inside this call on the main
            // thread; Android queues a broadcast and delivers it later.
            foreach (var r in receivers.Where(r => r.Filter.Actions.Contains(SmsReceived)).ToList())
                r.Receiver.OnReceive(r.Context, intent);
        });

        /// <summary>Returns when the main thread is idle: nothing queued and no async method still
        /// running, but for those waiting on an open dialog.</summary>
        public void WaitIdle() => looper.WaitIdle(() => { lock (dialogs) return dialogs.Count(d => d.Kind != "alert"); });

        /// <summary>Waits on the app until the condition holds, for work that other threads hand back.</summary>
        public bool WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                WaitIdle();
                if (condition())
                    return true;
                if (watch.Elapsed > timeout)
                    return false;
                Thread.Sleep(20);
            }
        }

        void Act(Action action)
        {
            looper.Invoke(action);
            WaitIdle();
        }

        void Modal()
        {
            if (Dialogs.Count > 0)
                throw new InvalidOperationException("a dialog is open");
        }

        T Usable<T>(T view, string id) where T : View
        {
            Modal();
            if (view.Visibility != ViewStates.Visible)
                throw new InvalidOperationException(id + " is not shown");
            return view.Enabled ? view : throw new InvalidOperationException(id + " is disabled");
        }

        void Click(View view, string id) => Usable(view, id).PerformClick();

        (ListView list, View row) Row(string id, int row)
        {
            var list = Usable(Find<ListView>(id), id);
            return row >= 0 && row < list.Children.Count ? (list, list.Children[row]) : throw new ArgumentException("no row " + row + " in " + id);
        }

        // ---- what the app asks of the phone

        internal void Post(Action work) => looper.Post(work);

        /// <summary>
        /// Intent flags are never read, so ClearTop still pushes a new instance, where Android
        /// would finish the activities above an existing one. The activity below also gets no pause
        /// or stop call.
        /// </summary>
        internal void StartActivity(Intent intent)
        {
            if (intent.Component == null)
            {
                lock (Opened) Opened.Add(intent);
                return;
            }
            Post(() =>
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                activity.Title = intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label ?? intent.Component.Name;
                stack.Add(activity);
                activity.PerformCreate();
                if (activity.Finishing)
                    return;
                activity.PerformResume();
                activity.OnCreateOptionsMenu(activity.Menu);
            });
        }

        /// <summary>Removes the activity and resumes the one below when it was on top.</summary>
        internal void Finish(Activity activity)
        {
            if (activity.Finishing)
                return;
            activity.Finishing = true;
            // Only OnDestroy runs here, followed by the resume of the one below. Android pauses
            // the finishing activity, resumes the one below, and only then stops and destroys it.
            Post(() =>
            {
                bool top = Top == activity;
                stack.Remove(activity);
                activity.PerformDestroy();
                if (top)
                    Top?.PerformResume();
            });
        }

        internal void StartService(Intent intent) => Post(() =>
        {
            if (!services.TryGetValue(intent.Component, out var service))
            {
                services[intent.Component] = service = (Service)Activator.CreateInstance(intent.Component);
                service.OnCreate();
            }
            service.OnStartCommand(intent, 0, ++starts);
        });

        internal void StopService(Type type) => Post(() =>
        {
            if (services.Remove(type, out var service))
                service.OnDestroy();
        });

        /// <summary>
        /// Only these two names are served; any other gives null, where Android returns its
        /// service, for example for alarm or telephony.
        /// </summary>
        internal Java.Lang.Object GetSystemService(string name) =>
            name == Context.NotificationService ? new NotificationManager() : name == Context.ActivityService ? new ActivityManager() : null;

        internal void RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter) => receivers.Add((context, receiver, filter));

        /// <summary>
        /// A receiver that was never registered is ignored here, where Android throws
        /// IllegalArgumentException.
        /// </summary>
        internal void UnregisterReceiver(BroadcastReceiver receiver) => receivers.RemoveAll(r => r.Receiver == receiver);

        internal void SendSms(string to, string text)
        {
            if (!permissions.Contains("android.permission.SEND_SMS"))
                throw new SecurityException("Sending SMS message: uid does not have android.permission.SEND_SMS.");
            lock (Outbox) Outbox.Add((to, text));
        }

        internal void Notify(string tag, int id, Notification notification) { lock (Notifications) Notifications.Add(notification); }

        internal void ShowToast(Toast toast) { lock (Toasts) Toasts.Add(toast); }

        internal void ShowDialog(Dialog dialog) { lock (dialogs) dialogs.Add(dialog); }
    }

    /// <summary>The main thread: runs posted work in order, and counts the async methods begun on it.</summary>
    sealed class Looper : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        readonly Thread thread;
        int operations;
        bool busy, stopped;

        internal readonly List<Exception> Errors = new List<Exception>();

        internal Looper()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action work;
                lock (this)
                {
                    busy = false;
                    Monitor.PulseAll(this);
                    while (queue.Count == 0 && !stopped)
                        Monitor.Wait(this);
                    if (stopped)
                        return;
                    work = queue.Dequeue();
                    busy = true;
                }
                // An exception from posted work is recorded in Errors and the loop keeps running;
                // on Android an uncaught exception on the main thread ends the app's process.
                try { work(); }
                catch (Exception e) { lock (Errors) Errors.Add(e); }
            }
        }

        internal void Post(Action work)
        {
            lock (this)
            {
                queue.Enqueue(work);
                Monitor.PulseAll(this);
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        internal void Invoke(Action work)
        {
            if (Thread.CurrentThread == thread)
            {
                work();
                return;
            }
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            Post(() =>
            {
                try { work(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            error?.Throw();
        }

        /// <summary>A BackgroundWorker reports its work here too; that work runs on its own thread
        /// and is not the main thread's.</summary>
        static bool FromWorker() => new StackTrace().GetFrames().Any(f => f.GetMethod()?.DeclaringType?.Namespace == "System.ComponentModel");

        public override void OperationStarted()
        {
            if (!FromWorker())
                lock (this) operations++;
        }

        public override void OperationCompleted()
        {
            if (FromWorker())
                return;
            lock (this)
            {
                operations--;
                Monitor.PulseAll(this);
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        internal void WaitIdle(Func<int> waitingOnDialogs)
        {
            var watch = Stopwatch.StartNew();
            lock (this)
                while (!stopped && (queue.Count > 0 || busy || operations > waitingOnDialogs()))
                {
                    if (watch.Elapsed > TimeSpan.FromSeconds(30))
                        throw new TimeoutException("the app is still busy");
                    Monitor.Wait(this, 100);
                }
        }

        internal void Stop()
        {
            lock (this)
            {
                stopped = true;
                Monitor.PulseAll(this);
            }
        }
    }
}
