/*
 * Runs as a started foreground service that listens for incoming SMS broadcasts and polls a
 * message queue in the background. OnCreate registers an IncomingSms receiver and builds the
 * worker, and OnStartCommand shows the persistent notification and starts the worker. Every two
 * seconds the worker reads the record from SMSQueue.last(); once that record is older than
 * PConst.MsgTimeOut seconds, it deletes it and starts SendService. OnDestroy unregisters the
 * receiver and asks the worker to stop.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace SecurityAlarm
{
    [Service]
    public class IncomingMsgService : Service
    {
        #region FIELDS

        IncomingSms ins;
        /// <summary>
        /// initBg replaces this instance with a cancellable worker that has the polling handler
        /// attached.
        /// </summary>
        BackgroundWorker bg= new BackgroundWorker();

        #endregion

        #region METHODS

        public override IBinder OnBind(Intent intent)
        {
            // Returning null refuses binding, so the service only runs through StartService.
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            registerSMSBroadcastReceiver();

            initBg();
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Building notification

            String message = "نرم افزار دزدگیر فعال است";
            String title = "دزدگیر";

            Intent i = new Intent(this, typeof(MainActivity) );
            // Tapping the notification opens MainActivity.
            PendingIntent mainActivity = PendingIntent.GetActivity(this, 0, i, 0);

            Notification.Builder nb= new Notification.Builder(this)
            .SetSmallIcon(Resource.Drawable.lock_solid)
            .SetLargeIcon(Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(Resources, Resource.Drawable.sv), 128, 128, false))
            .SetContentTitle(title)
                .SetContentText(message)
                .SetContentIntent(mainActivity);

            // show the notification bar
            this.StartForeground(64, nb.Build());

            //Start service; a later start request finds the polling loop running
            if (!bg.IsBusy)
                bg.RunWorkerAsync();

            // Sticky asks Android to recreate the service after it is killed and call
            // OnStartCommand again, possibly with a null intent.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            // ins is always set here because OnCreate registers it before any later callback.
            UnregisterReceiver(ins);
            // Ends the polling loop; the next start of the service makes a new worker.
            bg.CancelAsync();

            base.OnDestroy();
        }

        private void registerSMSBroadcastReceiver()
        {
            //Register SMS Receiver
            ins = new IncomingSms();
            IntentFilter intentFilter = new IntentFilter();
            // Standard broadcast action for a received SMS.
            intentFilter.AddAction("android.provider.Telephony.SMS_RECEIVED");

            RegisterReceiver(ins, intentFilter);
        }

        private void initBg()
        {
            bg = new BackgroundWorker { WorkerSupportsCancellation = true };

            bg.DoWork += (s, e) =>
            {
                while (!bg.CancellationPending)
                {
                    // Polls every two seconds until the service is destroyed, so the worker stays
                    // busy for the service's lifetime.
                    Thread.Sleep(2000);
                    SMSQueue smsQ = new SMSQueue().last().Result;
                    // With a timeout of 30, a record created 40 seconds ago is handled now, and
                    // one created 10 seconds ago waits for a later poll.
                    if (smsQ != null && smsQ.create_at.AddSeconds(PConst.MsgTimeOut) < DateTime.Now)
                    {
                        // Blocking here makes the deletion finish before SendService starts.
                        smsQ.delete().Wait();

                        var myIntent = new Intent(Android.App.Application.Context, typeof(SendService));
                        Android.App.Application.Context.StartService(myIntent);
                    }
                }
            };
        }

        #endregion


    }
}
