using System;
using Android.Content;
using Android.App;
using System.Threading.Tasks;
using Plugin.Toasts;

namespace SecurityAlarm
{
    /// <summary>
    /// Holds the text of one notice and builds either a system notification or an on-screen toast
    /// from it.
    /// </summary>
    public class MsgPackage
    {
        private String title, dsc, ticker;
        private Context context;

        public MsgPackage()
        {
        }

        /// <summary>
        /// When the context is an Activity, showBar binds the toast plugin to it; otherwise the toast
        /// shows over the activity the plugin was bound to last.
        /// </summary>
        public MsgPackage(Context context, String title, String dsc, String ticker)
        {
            this.title = title;
            this.dsc = dsc;
            this.ticker = ticker;
            this.context = context;
        }

        public Notification getNotification()
        {
            // Tapping the notification opens MainActivity.
            PendingIntent pIntent = PendingIntent.GetActivity(context, 0, new Intent(context, typeof(MainActivity)), 0);

            Notification.Builder builder = new Notification.Builder(context)
                    .SetContentTitle(title)
                    .SetContentText(dsc)
                    .SetSmallIcon(Resource.Drawable.sv)
                    .SetContentIntent(pIntent)
                    .SetTicker(ticker);

            return builder.Build();
        }

        //show small bar
        public async Task showBar()
        {
            // The toast plugin is initialised with an activity context on every call before a
            // notifier is created; a service's context leaves it as it was.
            if (context is Activity activity)
                ToastNotificatorImplementation.Init(activity);
            var notificator = new ToastNotificatorImplementation();
            await notificator.Notify(ToastNotificationType.Info,
                                     title, dsc, PConst.NotifTime);
        }

    }
}
