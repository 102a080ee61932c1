// Stand-in for Mono.Android's Android.Content, Android.Content.Res and Android.Content.PM: contexts
// hand their calls to the device, intents carry their target and extras, resources are read from
// the files under Resources/ and Assets/ beside the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string ActivityService = "activity";

        public AssetManager Assets => Device.Current.Assets;

        public Resources Resources => Device.Current.Resources;

        public string PackageName => Device.Current.PackageName;

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Only %n$s and %% are filled in here; Android formats with Java's full format syntax, so
        /// a %d or a plain %s stays in the text unchanged.
        /// </summary>
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public void StartActivity(Intent intent) => Device.Current.StartActivity(intent);

        public void StartService(Intent service) => Device.Current.StartService(service);

        public void StopService(Intent service) => Device.Current.StopService(service.Component);

        public Java.Lang.Object GetSystemService(string name) => Device.Current.GetSystemService(name);

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Device.Current.RegisterReceiver(this, receiver, filter);

        public void UnregisterReceiver(BroadcastReceiver receiver) => Device.Current.UnregisterReceiver(receiver);
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        readonly Bundle extras = new Bundle();

        public Intent(Context packageContext, System.Type type) { Component = type; }

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) : this(action) { Data = uri; }

        public string Action { get; }

        /// <summary>The class an explicit intent starts; null for an implicit one.</summary>
        public System.Type Component { get; }

        public Android.Net.Uri Data { get; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Bundle Extras => extras.Values.Count == 0 ? null : extras;

        public Intent PutExtra(string name, int value) { extras.Values[name] = value; return this; }

        public Intent PutExtra(string name, string[] value) { extras.Values[name] = value; return this; }

        internal Intent PutExtra(string name, object value) { extras.Values[name] = value; return this; }

        public int GetIntExtra(string name, int defaultValue) => extras.Values.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        public string GetStringExtra(string name) => extras.Values.TryGetValue(name, out var v) ? v as string : null;

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent SetType(string type) { Type = type; return this; }

        public override string ToString() =>
            string.Join(" ", new[] { Action, Data?.ToString(), Type }.Concat(extras.Values.Select(e => e.Key + "=" + string.Join(",", e.Value as string[] ?? new[] { e.Value.ToString() }))).Where(s => s != null));
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();

        public void AddAction(string action) => Actions.Add(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    /// <summary>Declares a receiver in the manifest; one that is not exported gets no broadcast from the system.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Permission { get; set; }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        internal byte[] Read(string fileName) => File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }

    /// <summary>The app's resources: ids from its Resource class, texts from Resources/values/Strings.xml,
    /// files from Resources/layout, menu and drawable.</summary>
    public class Resources : Java.Lang.Object
    {
        readonly System.Type designer;
        readonly Dictionary<string, string> strings;

        internal Resources(System.Type designer)
        {
            this.designer = designer;
            // Texts are kept as written apart from Unescape. Android also collapses runs of
            // whitespace, strips enclosing double quotes and reads \t as a tab, which Unescape
            // turns into a plain t.
            strings = XDocument.Load(File("values", "Strings.xml")).Root.Elements("string")
                .ToDictionary(e => (string)e.Attribute("name"), e => Unescape(e.Value));
        }

        /// <summary>Android's escapes: \uXXXX, \n, and a backslash before any other character.</summary>
        static string Unescape(string text) =>
            Regex.Replace(text, @"\\u([0-9a-fA-F]{4})|\\(.)", m => m.Groups[1].Success ? ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()
                : m.Groups[2].Value == "n" ? "\n" : m.Groups[2].Value);

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        public string GetString(int id) =>
            strings.TryGetValue(Name("String", id), out var text) ? text : throw new NotFoundException("String resource ID #0x" + id.ToString("x"));

        /// <summary>Fills Android's %1$s, %2$s, ... placeholders with the arguments in their order.</summary>
        public string GetString(int id, params Java.Lang.Object[] formatArgs) =>
            Regex.Replace(GetString(id), @"%(\d+)\$s|%%", m => m.Value == "%%" ? "%" : formatArgs[int.Parse(m.Groups[1].Value) - 1]?.ToString());

        /// <summary>0 when the package has no resource of that name and type.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // Only the app's own package is searched here; any other package, android included,
            // gives 0, where Android resolves names there too.
            var field = defPackage == Device.Current.PackageName ? designer.GetNestedType(char.ToUpper(defType[0]) + defType.Substring(1))?.GetField(name) : null;
            return field == null ? 0 : (int)field.GetValue(null);
        }

        public Drawable GetDrawable(int id)
        {
            var name = Name("Drawable", id);
            // Only a .png file of that name counts as a drawable here; Android also loads XML,
            // JPEG and WebP drawables.
            return System.IO.File.Exists(File("drawable", name + ".png")) ? new Drawable(name) : throw new NotFoundException(name);
        }

        internal string Name(string kind, int id) =>
            designer.GetNestedType(kind).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name ?? throw new NotFoundException(kind + " resource ID #0x" + id.ToString("x"));

        internal int Id(string kind, string name) =>
            (int)(designer.GetNestedType(kind).GetField(name) ?? throw new NotFoundException(kind + " " + name)).GetValue(null);

        internal static string File(string folder, string name) => Path.Combine(AppContext.BaseDirectory, "Resources", folder, name);
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object { }
}
