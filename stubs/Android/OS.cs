// Stand-in for Mono.Android's Android.OS and Android.Net: bundles of extras, binders and URIs.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Java.Lang.Object Get(string key) =>
            Values.TryGetValue(key, out var value) ? value as Java.Lang.Object ?? new Java.Lang.Object(value) : null;
    }

    /// <summary>
    /// IBinder has no members here, unlike Android's, which declares transact and the other binder
    /// calls.
    /// </summary>
    public interface IBinder { }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}
