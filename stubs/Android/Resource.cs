// Stand-in for Mono.Android's Android.Resource: the platform's own ids and layouts, with Android's values.
namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
            public const int Tabcontent = 16908305;
            public const int Tabhost = 16908306;
            public const int Tabs = 16908307;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}
