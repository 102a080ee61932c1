// Stand-in for Mono.Android's Android.Widget: text views and buttons, image buttons, lists with
// their adapters, spinners, and the tab host whose tabs run activities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        IInputFilter[] filters = new IInputFilter[0];

        /// <summary>Every change, typed or set, passes the filters and raises TextChanged.</summary>
        public string Text
        {
            get => text;
            set
            {
                text = filters.Aggregate(value ?? "", (t, f) => f.Filter(t));
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
            }
        }

        public string Error { get; set; }

        public InputTypes InputType { get; set; }

        public bool SingleLine { get; private set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>
        /// The icon is dropped and the message is only stored; Android shows the message with that
        /// icon beside the field.
        /// </summary>
        public void SetError(string error, Drawable icon) => Error = error;

        public void SetSingleLine() => SingleLine = true;

        public void SetFilters(IInputFilter[] filters) => this.filters = filters;

        /// <summary>The keyboard: a number field takes digits only, and a change of the text clears the error.</summary>
        internal void Type(string typed)
        {
            var before = text;
            Text = InputType.HasFlag(InputTypes.ClassNumber) ? new string(typed.Where(char.IsAsciiDigit).ToArray()) : typed;
            if (text != before)
                Error = null;
        }

        internal void PerformEditorAction() => EditorAction?.Invoke(this, new EditorActionEventArgs());

        public class EditorActionEventArgs : EventArgs
        {
            public bool Handled { get; set; }
        }
    }

    public class EditText : TextView { }

    public class Button : TextView { }

    public class ImageView : View
    {
        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public class ImageButton : ImageView { }

    public class LinearLayout : ViewGroup { }

    public class FrameLayout : ViewGroup { }

    public class ScrollView : FrameLayout { }

    public class TabWidget : LinearLayout { }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    /// <summary>Shows each item as its ToString() text.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly IList objects;

        /// <summary>
        /// The context and textViewResourceId are ignored, and a bare TextView is made on every
        /// call. Android inflates that resource and reuses convertView.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList objects) { this.objects = objects; }

        public override int Count => objects.Count;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView { Text = objects[position].ToString() };
    }

    public abstract class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(int position) { Position = position; }

            public int Position { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            internal ItemSelectedEventArgs(int position) { Position = position; }

            public int Position { get; }
        }
    }

    /// <summary>Builds one row view per item through the adapter; a tap on a row raises ItemClick.</summary>
    public class ListView : AdapterView
    {
        BaseAdapter adapter;

        public BaseAdapter Adapter
        {
            get => adapter;
            // Every row is built as soon as the adapter is set, and a null adapter throws here.
            // Android accepts null and creates rows only for the positions on screen.
            set
            {
                adapter = value;
                RemoveAllViews();
                for (int i = 0; i < value.Count; i++)
                    AddView(value.GetView(i, null, this));
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));
    }

    /// <summary>A new adapter selects position 0; the selection is reported by ItemSelected on the
    /// main thread after it changes, once for the position it then holds.</summary>
    public class Spinner : AdapterView
    {
        BaseAdapter adapter;
        int reported = -1;

        public BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                reported = -1;
                SetSelection(0);
            }
        }

        public string Prompt { get; set; }

        public int SelectedItemPosition { get; private set; } = -1;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            Device.Current.Post(() =>
            {
                if (SelectedItemPosition == reported || SelectedItemPosition < 0 || SelectedItemPosition >= adapter.Count)
                    return;
                reported = SelectedItemPosition;
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(reported));
            });
        }

    }

    /// <summary>Each tab runs its activity inside this screen; showing a tab whose intent carries
    /// ClearTop starts its activity anew.</summary>
    public class TabHost : FrameLayout
    {
        readonly List<TabSpec> tabs = new List<TabSpec>();

        public int CurrentTab { get; private set; } = -1;

        internal IReadOnlyList<TabSpec> Tabs => tabs;

        public TabSpec NewTabSpec(string tag) => new TabSpec(tag);

        public void AddTab(TabSpec spec)
        {
            tabs.Add(spec);
            if (CurrentTab < 0)
                SetCurrentTab(0);
        }

        public void SetCurrentTabByTag(string tag) => SetCurrentTab(tabs.FindIndex(t => t.Tag == tag));

        public void SetCurrentTab(int index)
        {
            if (index == CurrentTab || index < 0 || index >= tabs.Count)
                return;
            CurrentTab = index;
            var tab = tabs[index];
            if (tab.Activity != null && tab.Content.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                tab.Activity.PerformDestroy();
                tab.Activity = null;
            }
            if (tab.Activity == null)
            {
                tab.Activity = (Activity)Activator.CreateInstance(tab.Content.Component);
                tab.Activity.Intent = tab.Content;
                tab.Activity.PerformCreate();
                tab.Activity.PerformResume();
            }
            var frame = FindViewById<FrameLayout>(Android.Resource.Id.Tabcontent);
            frame.RemoveAllViews();
            frame.AddView(tab.Activity.Content);
        }

        internal void DestroyTabs()
        {
            foreach (var tab in tabs.Where(t => t.Activity != null))
                tab.Activity.PerformDestroy();
        }

        public class TabSpec : Java.Lang.Object
        {
            internal TabSpec(string tag) { Tag = tag; }

            public string Tag { get; }

            public string Label { get; private set; }

            public Drawable Icon { get; private set; }

            internal Intent Content { get; private set; }

            internal Activity Activity { get; set; }

            public TabSpec SetIndicator(string label) { Label = label; return this; }

            public TabSpec SetIndicator(string label, Drawable icon) { Icon = icon; return SetIndicator(label); }

            public TabSpec SetContent(Intent intent) { Content = intent; return this; }
        }
    }
}
