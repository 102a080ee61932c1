/*
 * Receives incoming SMS broadcasts, joins the parts of a long message, and acts only when the
 * sender matches a stored connected system. The joined text is turned by processMsg into a
 * MsgPackage. It is either compared with the system's own alert texts or read as the reply to the
 * newest queued request in SMSQueue, whose first character selects the reply pattern to try. A
 * recognised reply can update stored balance, texts or password, and deletes that queued request.
 * The result is posted as a notification, shown as a bar when the app is in the foreground, and
 * SendService is then started.
 */
using Android.App;
using Android.Content;
using System;
using Telephony = Android.Provider.Telephony;
using Android.Provider;
using Android.Widget;
using Android.Telephony;
using Java.Lang;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Android.Graphics;

namespace SecurityAlarm
{
    /// <summary>
    /// Only senders holding BROADCAST_SMS may deliver to this receiver, and Exported = false keeps
    /// it out of reach of other apps.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false, Permission = "android.permission.BROADCAST_SMS")]
    [IntentFilter(new[] { "android.provider.Telephony.SMS_RECEIVED" })]
    public class IncomingSms : BroadcastReceiver
    {
        // Stored on each broadcast so processMsg and amIOnline can build packages and query system
        // services without passing the context around.
        Context context;
        // The handler is async void, so any exception escaping an await would be lost; everything
        // is wrapped in one try block that logs instead.
        public async override void OnReceive(Context context, Intent intent)
        {
            this.context = context;
            try
            {
                if (intent.Extras != null)
                {
                    // "pdus" holds one raw PDU byte array per part of a multipart SMS, in delivery
                    // order.
                    var msgs = (Java.Lang.Object[])intent.Extras.Get("pdus");
                    // The parts of a long message come together and are handled as one text.
                    string messageContent = "";
                    for (int i = 0; i < msgs.Length; i++)
                    {
                        // The "format" extra tells CreateFromPdu which PDU encoding to decode; the
                        // same value is read again for every part.
                        var format = intent.GetStringExtra("format");
                        var msg = SmsMessage.CreateFromPdu((byte[])msgs[i], format);
                        var phoneNumber = msg.DisplayOriginatingAddress;
                        // The bodies are appended in PDU order, so two parts "AB" and "CD" give
                        // "ABCD" before any matching is done.
                        messageContent += msg.DisplayMessageBody;
                        // Every part but the last only adds its body, so lookup and processing run
                        // once, on the full text, using the sender of the last part.
                        if (i < msgs.Length - 1) continue;
                        ConnectedSystem cs = await isBelongsToConnectSystems(phoneNumber);
                        // Messages from numbers that match no connected system are dropped here,
                        // and this return also skips starting SendService.
                        if (cs == null) return;
                        MsgPackage msgPackage = await processMsg(cs, messageContent);
                        if(msgPackage!=null)
                        {
                            NotificationManager notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                            // The tag is the system name plus a random number from 0 to 9999, such
                            // as "Home4821", with cs.id as the id. Each alert therefore usually
                            // gets its own notification instead of replacing the previous one for
                            // that system.
                            notificationManager.Notify(cs.name + new Random().Next(0, 10000), cs.id, msgPackage.getNotification());
                            //if a screen of the app is shown
                            if (amIOnline())
                            {
                                await msgPackage.showBar();
                            }
                        }

                        // Runs for every message from a known system, even when processMsg
                        // recognised nothing and returned null.
                        context.StartService(new Intent(context, typeof(SendService)));
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("RECIVER: "+ex.Message);
            }
        }

        // Returns null when the text is neither one of the system's alert texts nor a recognised
        // reply to the last queued request; the caller then posts nothing.
        private async System.Threading.Tasks.Task<MsgPackage> processMsg(ConnectedSystem cs,string msg)
        {
            // The SmsText rows hold the texts the device sends, each keyed by a two-letter code
            // that Find looks up.
            List<SmsText> lst = await SmsText.getAll();
            SmsText[] smstxts = lst.ToArray();
            //MY messages
            SmsText txtMyAlarm= SmsText.Find(smstxts, "AM");
            SmsText txtMyArm = SmsText.Find(smstxts, "AA");
            SmsText txtMyDisarm = SmsText.Find(smstxts, "AB");
            SmsText txtMyLineCut = SmsText.Find(smstxts, "AN");
            SmsText txtMyAcOff = SmsText.Find(smstxts, "AK");
            SmsText txtMyAcOn = SmsText.Find(smstxts, "AL");

            // Trimming lets texts with stray leading or trailing whitespace still match the stored
            // texts exactly, since Equals compares case- and character-exactly.
            msg = msg.Trim();
            // Unsolicited events (alarm, AC on, AC off, line cut) are checked first and need no
            // pending request, so these replies leave SMSQueue untouched.
            if (msg.Equals(txtMyAlarm.text))
            {
                string title = cs.name;
                string txt = LangHelper.getLang(PConst.lng_notif_Alarm, cs.name);
                string ticker = cs.name;
                return new MsgPackage(context, title, txt, ticker);
            }
            else if(msg.Equals(txtMyAcOn.text))
            {
                string title = cs.name;
                string txt = LangHelper.getLang(PConst.lng_notif_ACON, cs.name);
                string ticker = cs.name;
                return new MsgPackage(context, title, txt, ticker);
            }
            else if (msg.Equals(txtMyAcOff.text))
            {
                string title = cs.name;
                string txt = LangHelper.getLang(PConst.lng_notif_ACOff);
                string ticker = LangHelper.getLang(PConst.lng_notif_ti_ACOff, cs.name);
                return new MsgPackage(context, title, txt, ticker);
            }
            else if (msg.Equals(txtMyLineCut.text))
            {
                string title = cs.name;
                string txt = LangHelper.getLang(PConst.lng_notif_LineDc, cs.name);
                string ticker = cs.name;
                return new MsgPackage(context, title, txt, ticker);
            }
            else
            {
                //get last send request and process the answer
                SMSQueue sms = await new SMSQueue().last();
                // With no queued request there is nothing to pair the reply with, so an
                // unrecognised text yields no notification.
                if (sms == null) return null;
                MsgPackage msgP = null;
                // From here the first character of the queued request decides which reply pattern
                // is tried; the branches are checked in order, and only the first matching prefix
                // runs.
                if(sms.request.StartsWith("*", StringComparison.Ordinal))
                {
                    // The default balance pattern is used unless IsMci or IsRightel selects an
                    // operator-specific one.
                    string balanceEXP = PConst.res_ex_balance_irancell;
                    if(cs.IsMci())
                    {
                        balanceEXP = PConst.res_ex_balance_mci;
                    }
                    else if(cs.IsRightel())
                    {
                        balanceEXP = PConst.res_ex_balance_rightel;
                    }
                    Regex rExp = new Regex(balanceEXP);
                    Match m = rExp.Match(msg);
                    if (m.Success)
                    {
                        // Group 1 of the balance pattern holds the amount, which is saved as the
                        // system's Balance meta value and also shown in the notification text.
                        string res = m.Groups[1].Value;
                        var sysmeta = new SystemMeta();
                        await sysmeta.UpdateSystemMeta(cs.id, PConst.Balance, res);
                        string title = LangHelper.getLang(PConst.lng_notif_tl_balance);
                        string txt = LangHelper.getLang(PConst.lng_notif_balance, cs.name, res);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_balance, cs.name);

                        msgP = new MsgPackage(context, title, txt, ticker);
                    }
                }
                else if(sms.request.StartsWith("#", StringComparison.Ordinal))
                {
                    // Recharge replies use the same operator selection as balance replies, but
                    // with charge patterns whose credit sits in a different group.
                    string withdrawEXP = PConst.res_ex_irancell_charge;
                    if(cs.IsMci())
                    {
                        withdrawEXP = PConst.res_ex_mci_charge;
                    }
                    else if(cs.IsRightel())
                    {
                        withdrawEXP = PConst.res_ex_rightel_charge;
                    }

                    Regex rExp = new Regex(withdrawEXP);
                    Match m = rExp.Match(msg);
                    if (m.Success)
                    {
                        // The credit is group 2 of the MCI pattern and group 3 of the others.
                        string res = m.Groups[cs.IsMci() ? 2 : 3].Value;
                        var sysmeta = new SystemMeta();
                        await sysmeta.UpdateSystemMeta(cs.id, PConst.Balance, res);
                        string title = LangHelper.getLang(PConst.lng_notif_tl_recharge);
                        string txt = LangHelper.getLang(PConst.lng_notif_recharge, cs.name, res);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_recharge, cs.name, res);

                        msgP = new MsgPackage(context, title, txt, ticker);
                    }
                }
                else if(sms.request.StartsWith("A", StringComparison.Ordinal))
                {
                    // The first two characters of the request are the SmsText code being changed,
                    // for example "AM" for a request beginning "AM".
                    string m = sms.request.Substring(0, 2);
                    // An error reply builds an error package, but if the change-text pattern also
                    // matches below, that package replaces it.
                    if(msg.Equals(PConst.res_error))
                    {
                        string title = LangHelper.getLang(PConst.lng_notif_tl_setmsgError, cs.name);
                        string txt = LangHelper.getLang(PConst.lng_notif_setmsgError);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_setmsgError, cs.name);

                        msgP = new MsgPackage(context, title, txt, ticker);
                    }
                    Regex rExp = new Regex(PConst.res_ex_changetext);
                    Match msgMatch = rExp.Match(msg);
                    SmsText stxt = SmsText.Find(smstxts, m);
                    // The stored text is updated only when the reply matches and the code exists,
                    // so later alerts are compared against the device's confirmed new text.
                    if (msgMatch.Success && stxt!=null)
                    {
                        await stxt.UpdateText(msgMatch.Groups[1].Value);

                        string txt = msgMatch.Groups[1].Value;
                        string txtName = SmsText.FindSmsTextName(smstxts, m);
                        string title = LangHelper.getLang(PConst.lng_notif_tl_setmsg, cs.name);
                        string txtLg = LangHelper.getLang(PConst.lng_notif_setmsg, cs.name, txt);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_setmsg, cs.name, txtName);
                        msgP = new MsgPackage(context, title, txtLg, ticker);
                    }
                    
                }
                else if(sms.request.StartsWith("B", StringComparison.Ordinal))
                {
                    Regex rExp = new Regex(PConst.res_ex_outstat);
                    Match msgMatch = rExp.Match(msg);
                    if (msgMatch.Success)
                    {
                        
                        //O1 is out1
                        //O2 is out2
                        //O3 is out3
                        //O4 is out4
                        string out1 = msgMatch.Groups[1].Value== PConst.outstatON?LangHelper.getLang("ON"): LangHelper.getLang("OFF");
                        string out2 = msgMatch.Groups[2].Value == PConst.outstatON ? LangHelper.getLang("ON") : LangHelper.getLang("OFF");
                        string out3 = msgMatch.Groups[3].Value == PConst.outstatON ? LangHelper.getLang("ON") : LangHelper.getLang("OFF");
                        string out4 = msgMatch.Groups[4].Value == PConst.outstatON ? LangHelper.getLang("ON") : LangHelper.getLang("OFF");

                        string title = LangHelper.getLang(PConst.lng_notif_tl_outstat, cs.name);
                        string txt = LangHelper.getLang(PConst.lng_notif_outstat, cs.name, out1, out2, out3, out4);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_outstat, cs.name, out1, out2, out3, out4);
                        msgP = new MsgPackage(context, title, txt, ticker);
                    }
                }
                else if(sms.request.StartsWith("E"))
                {
                    Regex rExp = new Regex(PConst.res_ex_changeNumber);
                    Match msgMatch = rExp.Match(msg);
                    if (msgMatch.Success)
                    {
                        string number2 = msgMatch.Groups[2].Value;
                        string title = LangHelper.getLang(PConst.lng_notif_tl_setnumber, cs.name);
                        string txt = LangHelper.getLang(PConst.lng_notif_setnumber, cs.name, number2);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_setnumber);
                        msgP = new MsgPackage(context, title, txt, ticker);
                    }
                }
                else if (sms.request.StartsWith("5"))
                {
                    // An arm request is confirmed only when the reply equals the system's own arm
                    // text; any other reply leaves the request queued.
                    if(msg.Equals(txtMyArm.text))
                    {
                        string title = LangHelper.getLang(PConst.lng_notif_tl_arm, cs.name);
                        string txt = LangHelper.getLang(PConst.lng_notif_arm, cs.name);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_arm, cs.name);
                        msgP = new MsgPackage(context, title, txt, ticker);
                    }
                }
                else if (sms.request.StartsWith("6"))
                {
                    if (msg.Equals(txtMyDisarm.text))
                    {
                        string title = LangHelper.getLang(PConst.lng_notif_tl_disarm, cs.name);
                        string txt = LangHelper.getLang(PConst.lng_notif_disarm, cs.name);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_disarm, cs.name);
                        msgP = new MsgPackage(context, title, txt, ticker);
                    }
                }
                else if (sms.request.StartsWith("7"))
                {
                    // Requests starting with "7" need no pattern: any reply that reached this
                    // point confirms them.
                    string title = LangHelper.getLang(PConst.lng_notif_tl_tp, cs.name);
                    string txt = LangHelper.getLang(PConst.lng_notif_tp, cs.name);
                    string ticker = LangHelper.getLang(PConst.lng_notif_ti_tp, cs.name);
                    msgP = new MsgPackage(context, title, txt, ticker);
                }
                else if (sms.request.StartsWith("1", StringComparison.Ordinal) ||
                    sms.request.StartsWith("2", StringComparison.Ordinal) ||
                    sms.request.StartsWith("3", StringComparison.Ordinal) ||
                    sms.request.StartsWith("4", StringComparison.Ordinal))
                {
                    bool isPermanent = false;
                    // A second character "L", as in "2L…", marks the permanent variant, which only
                    // changes the wording of the notification.
                    if (sms.request.StartsWith("1L", StringComparison.Ordinal) ||
                       sms.request.StartsWith("2L", StringComparison.Ordinal) ||
                       sms.request.StartsWith("3L", StringComparison.Ordinal) ||
                       sms.request.StartsWith("4L", StringComparison.Ordinal))
                    {
                        isPermanent = true;
                    }
                    // Both patterns run on the same text; the set-output match is checked first,
                    // so the reset pattern is used only when set does not match.
                    Regex rExp = new Regex(PConst.res_ex_psetout);
                    Regex rExpR = new Regex(PConst.res_ex_presetout);
                    Match msgMatch = rExp.Match(msg);
                    Match msgMatchR = rExpR.Match(msg);

                    if (msgMatch.Success)
                    {
                        string onOff = msgMatch.Groups[1].Value == PConst.outstatON ? LangHelper.getLang("ON") : LangHelper.getLang("OFF");
                        string title = LangHelper.getLang(PConst.lng_notif_tl_setout, cs.name);
                        string txt = LangHelper.getLang(PConst.lng_notif_setout, cs.name, onOff);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_setout);
                        if (isPermanent)
                        {
                            title = LangHelper.getLang(PConst.lng_notif_tl_psetout, cs.name);
                            txt = LangHelper.getLang(PConst.lng_notif_psetout, cs.name, onOff);
                            ticker = LangHelper.getLang(PConst.lng_notif_ti_psetout, cs.name, onOff);
                        }
                        msgP = new MsgPackage(context, title, txt, ticker);
                    }
                    else if (msgMatchR.Success)
                    {
                        
                        string onOff = msgMatchR.Groups[1].Value == PConst.outstatON ? LangHelper.getLang("ON") : LangHelper.getLang("OFF");
                        string title = LangHelper.getLang(PConst.lng_notif_tl_resetout, cs.name);
                        string txt = LangHelper.getLang(PConst.lng_notif_resetout, cs.name, onOff);
                        string ticker = LangHelper.getLang(PConst.lng_notif_ti_resetout);
                        if (isPermanent)
                        {
                            title = LangHelper.getLang(PConst.lng_notif_tl_presetout, cs.name);
                            txt = LangHelper.getLang(PConst.lng_notif_presetout, cs.name, onOff);
                            ticker = LangHelper.getLang(PConst.lng_notif_ti_presetout, cs.name, onOff);
                        }
                        msgP = new MsgPackage(context, title, txt, ticker);
                    }
                }
                else if (sms.request.StartsWith("0", StringComparison.Ordinal))
                {
                    Regex rExp = new Regex(PConst.req_ex_changepass);
                    Match msgMatch = rExp.Match(msg);

                    if (msgMatch.Success)
                    {
                        // The new password is read from the reply, trimmed and saved on the
                        // connected system, so later requests use it.
                        cs.pass = msgMatch.Groups[1].Value.Trim();
                        await cs.Update();
                        string title = LangHelper.getLang(PConst.lng_notif_tl_changepassword, cs.name);
                        string txt = LangHelper.getLang(PConst.lng_notif_changepassword, cs.name);
                        msgP = new MsgPackage(context, title, txt, cs.name);
                    }
                }
                else if (sms.request.StartsWith("F", StringComparison.Ordinal))
                {
                    Regex rExp = new Regex(PConst.req_ex_stopalarmrearm);
                    Match msgMatch = rExp.Match(msg);

                    if (msgMatch.Success)
                    {
                        string title = LangHelper.getLang(PConst.lng_notif_tl_stoprearm, cs.name);
                        string txt = LangHelper.getLang(PConst.lng_notif_stoprearm, cs.name);
                        msgP = new MsgPackage(context, title, txt, cs.name);
                    }
                }
                // Only a recognised reply removes the queued request, so an unrelated SMS does not
                // use up the pending request and a later valid reply can still match it.
                if (msgP != null)
                    await sms.delete();
                return msgP;
            }
        }

        // Returns the first connected system, in GetAll order, whose stored number matches the
        // sender, or null when none matches.
        private async System.Threading.Tasks.Task<ConnectedSystem> isBelongsToConnectSystems(string number)
        {
            //CHECK IF NUMBER BELONGS TO CONNACNTED SYSTEMS!
            List<ConnectedSystem> systems = await new ConnectedSystem().GetAll();
            for (int i = 0; i < systems.Count; i++)
            {
                var connectNumber = systems[i].tel;
                // The first character of the stored number is dropped and the sender only has to
                // end with the rest. For example, stored "09121234567" becomes "9121234567", which
                // matches both "09121234567" and "+989121234567".
                connectNumber = connectNumber.Substring(1);
                if (number.EndsWith(connectNumber, StringComparison.Ordinal))
                {
                    return systems[i];
                }
            }
            return null;
        }

        // True only when a running process named like this package has foreground importance,
        // meaning one of the app's screens is showing.
        private bool amIOnline()
        {
            var activityManager = context.GetSystemService(Context.ActivityService) as Android.App.ActivityManager;
            var processes = activityManager.RunningAppProcesses;
            for (int i = 0; i < processes.Count; i++)
            {
                if (processes[i].ProcessName.Equals(context.PackageName) && processes[i].Importance == Importance.Foreground)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
