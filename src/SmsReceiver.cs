/*
 * Handles incoming SMS broadcasts. For each message in an SMS_RECEIVED intent it looks up the
 * sender among the stored connected units and calls processMessage on a match. The unit list is
 * loaded on the first lookup and cached in acs for the life of this receiver instance.
 */
using Android.App;
using Android.Content;
using Android.Telephony;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SecurityAlarm
{
    public class SmsReceiver : BroadcastReceiver
    {
        private List<ConnectedSystem> acs;
        public async override void OnReceive(Context context, Intent intent)
        {
            if ("android.provider.Telephony.SMS_RECEIVED".Equals(intent.Action))
            {
                foreach (SmsMessage currentMessage in Android.Provider.Telephony.Sms.Intents.GetMessagesFromIntent(intent))
                {
                    // A sender matches only when its address string equals a stored tel exactly;
                    // the numbers are not normalised in any way.
                    int sid=await isInRelatedToUs(currentMessage.OriginatingAddress);
                    if (sid!=-1)
                    {
                        processMessage();
                    }
                }
            }
        }

        private async Task<int> isInRelatedToUs(string number)
        {
            //test if exists any connected systems
            if(acs==null)
                acs = await  getConnectedSystems();
            foreach (ConnectedSystem cs in acs)
            {
                if (cs.tel.Equals(number))
                {
                    return cs.id;
                }
            }
            return -1;
        }

        private async Task<List<ConnectedSystem>> getConnectedSystems()
        {
            ConnectedSystem cs = new ConnectedSystem();
            List<ConnectedSystem> lsCs = await cs.GetAll();
            return lsCs;
        }


        private async void processMessage()
        {
            // This only waits one minute; being async void, it is not awaited by OnReceive.
            await System.Threading.Tasks.Task.Delay(TimeSpan.FromMinutes(1));
        }
    }
}
