// Stand-in for Mono.Android's Android.Views: views and view groups, the layout inflater that builds
// them from the app's layout files, and the options menu read from its menu files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Host;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Focusable { get; set; }

        public bool FocusableInTouchMode { get; set; }

        public bool Clickable { get; set; }

        public Color? BackgroundColor { get; private set; }

        public Java.Lang.Object Tag { get; set; }

        public event EventHandler Click;

        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        /// <summary>
        /// RequestFocus always succeeds here, even on a view that is not focusable or not visible,
        /// where Android returns false.
        /// </summary>
        public bool RequestFocus()
        {
            Device.Current.Focused = this;
            return true;
        }

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;

        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public void AddView(View child) => Children.Add(child);

        public void RemoveAllViews() => Children.Clear();

        internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    public interface IMenu { }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    internal class Menu : IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
    }

    internal class MenuItem : IMenuItem
    {
        internal MenuItem(int id, string title) { ItemId = id; Title = title; }

        public int ItemId { get; }

        internal string Title { get; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        /// <summary>
        /// Only the id and title of top-level item elements are read; Android also takes icons,
        /// groups, submenus and show-as-action.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var resources = Device.Current.Resources;
            var file = Resources.File("menu", resources.Name("Menu", menuRes) + ".xml");
            foreach (var item in XDocument.Load(file).Root.Elements("item"))
                ((Menu)menu).Items.Add(new MenuItem(LayoutInflater.IdOf(item), (string)item.Attribute(LayoutInflater.AndroidNs + "title")));
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static LayoutInflater From(Context context) => new LayoutInflater();

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// A root given without attachToRoot is ignored here, whereas Android still uses it to
        /// build the new view's layout parameters.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var file = Resources.File("layout", Device.Current.Resources.Name("Layout", resource) + ".xml");
            var view = Build(XDocument.Load(file).Root);
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        /// <summary>Each element becomes the view class of its name, with its id, its text and its children.</summary>
        static View Build(XElement element)
        {
            var name = element.Name.LocalName;
            var type = typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name)
                ?? throw new InvalidOperationException("Binary XML: error inflating class " + name);
            var view = (View)Activator.CreateInstance(type);
            view.Id = IdOf(element);
            if (view is TextView textView && element.Attribute(AndroidNs + "text") is XAttribute text)
                textView.Text = text.Value;
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Build(child));
            return view;
        }

        /// <summary>"@+id/name" is the app's id, "@android:id/name" the platform's.</summary>
        internal static int IdOf(XElement element)
        {
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id == null)
                return 0;
            var name = id.Substring(id.IndexOf('/') + 1);
            return id.StartsWith("@android:")
                ? (int)typeof(global::Android.Resource.Id).GetField(char.ToUpper(name[0]) + name.Substring(1)).GetValue(null)
                : Device.Current.Resources.Id("Id", name);
        }
    }
}
