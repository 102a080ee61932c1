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
        protected async override void OnHandleIntent(Intent intent)
        {
            var q = await queue.last();
            // Only an unflagged row is sent; null means the queue is empty.
            if (q != null && !q.flag) {
                await q.send();
            }
        }
    }
}
