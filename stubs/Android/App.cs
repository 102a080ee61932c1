// Stand-in for Mono.Android's Android.App: the application, activities (with their content view,
// action bar and options menu), tab activities, services, notifications and the attributes that
// declare them; the device drives their lifecycle on its main thread.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Application : Context
    {
        public Application() { }

        public Application(IntPtr handle, JniHandleOwnership transfer) { }

        /// <summary>The running application.</summary>
        public static Context Context { get; internal set; }

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        internal View Content;
        internal readonly Views.Menu Menu = new Views.Menu();
        internal bool Finishing;

        public Intent Intent { get; set; }

        public string Title { get; set; }

        public ActionBar ActionBar { get; } = new ActionBar();

        public MenuInflater MenuInflater => new MenuInflater();

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        protected virtual void OnDestroy() { }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => false;

        public void SetContentView(int layoutResID) => Content = LayoutInflater.From(this).Inflate(layoutResID, null);

        public T FindViewById<T>(int id) where T : View => (T)Content?.Find(id);

        public void Finish() => Device.Current.Finish(this);

        internal void PerformCreate() => OnCreate(null);

        internal void PerformResume() => OnResume();

        internal virtual void PerformDestroy() => OnDestroy();
    }

    public class ActionBar : Java.Lang.Object
    {
        internal bool HomeAsUp;

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
    }

    /// <summary>Runs each tab's activity inside its own screen, in the TabHost's tab content.</summary>
    public class TabActivity : Activity
    {
        public TabHost TabHost => FindViewById<TabHost>(Android.Resource.Id.Tabhost);

        internal override void PerformDestroy()
        {
            TabHost?.DestroyTabs();
            base.PerformDestroy();
        }
    }

    public enum StartCommandResult { Sticky = 1, NotSticky = 2 }

    [Flags]
    public enum StartCommandFlags { }

    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);

        public virtual void OnCreate() { }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public virtual void OnDestroy() { }

        public void StartForeground(int id, Notification notification) => Device.Current.Notify(null, id, notification);
    }

    /// <summary>Handles each start in OnHandleIntent on its own worker thread, one start after the
    /// other, and stops itself after the last start it was given. The main thread counts the work
    /// as its own while it runs.</summary>
    public abstract class IntentService : Service
    {
        Task worker = Task.CompletedTask;
        int lastStart;

        protected IntentService(string name) { }

        protected abstract void OnHandleIntent(Intent intent);

        public override IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            lastStart = startId;
            var main = SynchronizationContext.Current;
            main.OperationStarted();
            worker = worker.ContinueWith(_ =>
            {
                try { OnHandleIntent(intent); }
                catch (Exception e) { Device.Current.Post(() => ExceptionDispatchInfo.Throw(e)); }
                Device.Current.Post(() =>
                {
                    if (startId == lastStart)
                        Device.Current.StopService(GetType());
                });
                main.OperationCompleted();
            }, TaskScheduler.Default);
            return StartCommandResult.NotSticky;
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public string Ticker { get; private set; }
        public int SmallIcon { get; private set; }
        public Bitmap LargeIcon { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetTicker(string tickerText) { notification.Ticker = tickerText; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetLargeIcon(Bitmap icon) { notification.LargeIcon = icon; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }

            public Notification Build() => notification;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>
        /// Tag and id are ignored here, so each call adds a new entry to the device's list. Android
        /// instead replaces the notification already shown with the same tag and id.
        /// </summary>
        public void Notify(string tag, int id, Notification notification) => Device.Current.Notify(tag, id, notification);
    }

    [Flags]
    public enum PendingIntentFlags { }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }

        public Intent Intent { get; }

        /// <summary>
        /// requestCode and flags are ignored, and each call gives a new PendingIntent. Android
        /// reuses a matching existing one and applies the flags to it.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>The app's own process, while the app runs: in the foreground while it shows a
        /// screen, else kept by its foreground service.</summary>
        public IList<RunningAppProcessInfo> RunningAppProcesses =>
            new List<RunningAppProcessInfo> { new RunningAppProcessInfo { ProcessName = Device.Current.PackageName,
                Importance = Device.Current.Top == null ? Importance.ForegroundService : Importance.Foreground } };

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public string ProcessName { get; internal set; }

            public Importance Importance { get; internal set; }
        }
    }

    public enum Importance { Foreground = 100, ForegroundService = 125 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
    }
}
