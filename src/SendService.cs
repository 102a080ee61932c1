using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace SecurityAlarm
{
    [Service]
    public class SendService: IntentService
    {
        SMSQueue queue;
        public SendService() : base("SendService") {
            this.queue = new SMSQueue();
        }
        protected override void OnHandleIntent(Intent intent)
        {
            // The service's worker thread waits for the row to be read and sent, so starts are
            // handled one after the other.
            var q = queue.last().Result;
            // Only an unflagged row is sent; null means the queue is empty.
            if (q != null && !q.flag) {
                q.send().Wait();
            }
        }
    }
}
