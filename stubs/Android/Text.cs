// Stand-in for Mono.Android's Android.Text and Android.Text.Method: input types, the length filter
// and the text-changed event of text views.
using System;

namespace Android.Text
{
    public interface IInputFilter
    {
        /// <summary>
        /// Filter takes and returns the whole text, unlike Android's, which takes the edit and
        /// destination span.
        /// </summary>
        string Filter(string text);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        readonly int max;

        public InputFilterLengthFilter(int max) { this.max = max; }

        public string Filter(string text) => text.Length > max ? text.Substring(0, max) : text;
    }

    [Flags]
    public enum InputTypes { ClassNumber = 2 }

    public class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs(string text) { Text = text; }

        public string Text { get; }
    }
}

namespace Android.Text.Method
{
    public class DigitsKeyListener : Java.Lang.Object { }
}

namespace Android.Util
{
    public static class Log { }
}

namespace Android.Webkit
{
    public class WebView : Java.Lang.Object { }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object { }
}
