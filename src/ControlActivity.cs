/*
 * Provides a control screen where the user picks one of the stored connected systems and sends
 * alarm commands through SmsService by tapping image buttons. OnCreate binds thirteen buttons,
 * loads the current system from the session, wires each button to a private command method, then
 * fills a spinner with all systems. Each command method follows the same sequence: call the
 * SmsService action, show a confirmation alert, then await a success toast. The spinner handler
 * and the arm and disarm messages share the sys and Systems fields, and those messages name the
 * selected system.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Text;
using Android.Graphics;
using Android.Net;
using Android.Graphics.Drawables;

namespace SecurityAlarm
{
    [Activity (Label = "ControlActivity")]			
    public class ControlActivity : Activity
    {
        /// <summary>
        /// Toast notifier created in OnCreate after the plugin's Init. Every command method awaits
        /// it, so it must exist before any button is clicked.
        /// </summary>
        Plugin.Toasts.ToastNotificatorImplementation noti;

        /// <summary>
        /// All stored systems, loaded at the end of OnCreate. The same list backs the spinner's
        /// adapter, so a spinner position indexes straight into it.
        /// </summary>
        List<ConnectedSystem> Systems;
        /// <summary>
        /// Currently selected system. It is first loaded from the session's current id and is
        /// replaced when the user picks another spinner entry; arm and disarm put its name into
        /// their toast text.
        /// </summary>
        ConnectedSystem sys;

        ImageButton cpArm;
        ImageButton cpdisarm;
        ImageButton cpparm1;
        ImageButton cpout1;
        ImageButton cpparm2;
        ImageButton cpout2;
        ImageButton cpparm3;
        ImageButton cpout3;
        ImageButton cpparm4;
        ImageButton cpout4;
        ImageButton cpoutputstat;
        ImageButton cplincon;
        ImageButton cpRearm;

        /// <summary>
        /// True until the spinner's first ItemSelected event has been handled. That event moves the
        /// spinner to the session's current system rather than recording a user choice.
        /// </summary>
        bool FirstTime = true;

        /// <summary>
        /// async void lets OnCreate await the loads. The code before the first await runs
        /// synchronously, so all button fields are bound before OnResume uses them, while click
        /// handlers and the spinner are set up only after the loads complete.
        /// </summary>
        protected override async void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);

            // Create your application here
            SetContentView (Resource.Layout.ControlPage);
            this.ActionBar.SetDisplayHomeAsUpEnabled (true);

            this.Title = LangHelper.getLang(PConst.lng_controlTitle);

            Plugin.Toasts.ToastNotificatorImplementation.Init (this);
            noti = new Plugin.Toasts.ToastNotificatorImplementation();

            // Initialises the dialog library with this activity so UserDialogs.Instance.Alert can
            // show alerts from the command methods.
            Acr.UserDialogs.UserDialogs.Init (this);

            var ConnectedSystems = FindViewById<Spinner> (Resource.Id.acSelectedSystem);
            var txtActiveCS = FindViewById<TextView> (Resource.Id.acSAllSystemsView);

            cpArm = FindViewById<ImageButton> (Resource.Id.cpArm);
            cpdisarm = FindViewById<ImageButton> (Resource.Id.cpdisarm);
            cpoutputstat = FindViewById<ImageButton> (Resource.Id.cpoutputstat);
            cplincon = FindViewById<ImageButton> (Resource.Id.cplincon);
            cpparm1 = FindViewById<ImageButton> (Resource.Id.cpparm1);
            cpout1 = FindViewById<ImageButton> (Resource.Id.cpout1);
            cpparm2 = FindViewById<ImageButton> (Resource.Id.cpparm2);
            cpout2 = FindViewById<ImageButton> (Resource.Id.cpout2);
            cpparm3 = FindViewById<ImageButton> (Resource.Id.cpparm3);
            cpout3 = FindViewById<ImageButton> (Resource.Id.cpout3);
            cpparm4 = FindViewById<ImageButton> (Resource.Id.cpparm4);
            cpout4 = FindViewById<ImageButton> (Resource.Id.cpout4);
            cpRearm = FindViewById<ImageButton> (Resource.Id.cpRearm);

            var sm = new SessionManager();

            // Loads the system matching the session's stored current id. The handlers below read
            // sys.name, and they are attached only after this completes.
            sys = await ConnectedSystem.Get (sm.GetCurrentSID ());

            txtActiveCS.Text = LangHelper.getLang (PConst.lng_activeCS);
            // Each button maps to one command. The output buttons pass their output number, 1 to
            // 4, to the shared send methods.
            cpArm.Click += async (object o, EventArgs e) => await armSystem();
            cpdisarm.Click += async (object o, EventArgs e) => await disArmSystem ();
            cpoutputstat.Click += async (object o, EventArgs e) => await getOutStat ();
            cplincon.Click += async (object o, EventArgs e) => await togglePhoneCall();
            cpparm1.Click += async (object o, EventArgs e) => await sendPermanentOutMsg (1);
            cpout1.Click += async (object o, EventArgs e) => await sendOutMsg (1);
            cpparm2.Click += async (object o, EventArgs e) => await sendPermanentOutMsg (2);
            cpout2.Click += async (object o, EventArgs e) => await sendOutMsg (2);
            cpparm3.Click += async (object o, EventArgs e) => await sendPermanentOutMsg (3);
            cpout3.Click += async (object o, EventArgs e) => await sendOutMsg (3);
            cpparm4.Click += async (object o, EventArgs e) => await sendPermanentOutMsg (4);
            cpout4.Click += async (object o, EventArgs e) => await sendOutMsg (4);
            cpRearm.Click += async (object o, EventArgs e) => await sendRearmMsg ();


            // A null result ends the activity before the spinner is given an adapter.
            Systems = await ConnectedSystem.StaticGetAll ();
            if (Systems == null)
            {
                this.Finish ();
                return;
            }

            // The spinner displays the Systems list directly, so each entry's text comes from that
            // item's ToString.
            ConnectedSystems.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, Systems);
            ConnectedSystems.Prompt = "سیستم مورد نظر را انتخاب کنید";

            // The first selection event after the adapter is set counts as initialisation. Every
            // later event, whether from the SetSelection below or from the user, takes the else
            // branch.
            ConnectedSystems.ItemSelected += (sender, e) => 
                {
                    if (Systems == null)
                        return;
                    // should be the first time, select the current system
                    if (FirstTime)
                    {                        
                        // Finds the position of the loaded current system by id. For example, if
                        // sys has the id of the third stored system, the spinner moves to position
                        // 2.
                        int currentCSPos = Systems.FindIndex (r => r.id == sys.id);
                        ConnectedSystems.SetSelection (currentCSPos);
                        FirstTime = false;
                    }
                    else
                    {
                        // set current system to user selection
                        sm.setCurrentSystem(Systems[e.Position]);
                        // Keeps the local field in step with the session so the arm and disarm
                        // toasts name the newly chosen system.
                        sys = Systems [e.Position];
                    }
                };
        }

        /// <summary>
        /// Handles the action bar's up arrow, enabled in OnCreate, by closing this activity. Other
        /// items go to the base implementation.
        /// </summary>
        public override bool OnMenuItemSelected (int featureId, IMenuItem item)
        {
            switch (item.ItemId) {
            case Android.Resource.Id.Home:
                this.Finish ();
                return true;
            }

            return base.OnMenuItemSelected (featureId, item);
        }

        /// <summary>
        /// Reloads eleven button images on each resume through LangHelper.getImg, looked up by
        /// resource name. The arm and disarm buttons keep their layout images.
        /// </summary>
        protected override void OnResume ()
        {
            base.OnResume ();
            cpparm1.SetImageDrawable(LangHelper.getImg(this, "perrelay1"));
            cpparm2.SetImageDrawable(LangHelper.getImg(this, "perrelay2"));
            cpparm3.SetImageDrawable(LangHelper.getImg(this, "perrelay3"));
            cpparm4.SetImageDrawable(LangHelper.getImg(this, "perrelay4"));

            cpout1.SetImageDrawable(LangHelper.getImg(this, "resetout1"));
            cpout2.SetImageDrawable(LangHelper.getImg(this, "resetout2"));
            cpout3.SetImageDrawable(LangHelper.getImg(this, "resetout3"));
            cpout4.SetImageDrawable(LangHelper.getImg(this, "resetout4"));

            cpoutputstat.SetImageDrawable(LangHelper.getImg(this, "outputstatus"));
            cplincon.SetImageDrawable(LangHelper.getImg(this, "linecontrol"));
            cpRearm.SetImageDrawable (LangHelper.getImg (this, "stopalarmrearm"));
        }

        /// <summary>
        /// Sends the timed output command for output n. The SmsService call is not awaited, so the
        /// alert and toast report the request as sent as soon as the call returns.
        /// </summary>
        private async Task sendOutMsg(int n)
        {
            SmsService.OutMsg (n);
            Acr.UserDialogs.UserDialogs.Instance.Alert (LangHelper.getLang(PConst.lng_requesthasbeensent),
                LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_ok));
            await noti.Notify (Plugin.Toasts.ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success),
                LangHelper.getLang(PConst.lng_cpoutmsg), PConst.NotifTime);
        }

        /// <summary>
        /// Same sequence as sendOutMsg, but with the permanent output command and its own toast
        /// text.
        /// </summary>
        private async Task sendPermanentOutMsg(int n)
        {
            SmsService.PermanentOutMsg (n);
            Acr.UserDialogs.UserDialogs.Instance.Alert (LangHelper.getLang(PConst.lng_requesthasbeensent),
                LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_ok));
            await noti.Notify (Plugin.Toasts.ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success),
                LangHelper.getLang(PConst.lng_cpoutmsgperm), PConst.NotifTime);
        }

        /// <summary>
        /// Sends the rearm command. Here the toast repeats the request-sent text already used in
        /// the alert.
        /// </summary>
        private async Task sendRearmMsg()
        {
            SmsService.Rearm ();
            Acr.UserDialogs.UserDialogs.Instance.Alert (LangHelper.getLang(PConst.lng_requesthasbeensent),
                LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_ok));
            await noti.Notify (Plugin.Toasts.ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success),
                LangHelper.getLang(PConst.lng_requesthasbeensent), PConst.NotifTime);
        }

        /// <summary>
        /// Arms the system. The toast text is formatted with sys.name, which is the system selected
        /// in the spinner or loaded from the session.
        /// </summary>
        private async Task armSystem()
        {                                                                                     
            SmsService.Arm ();
            Acr.UserDialogs.UserDialogs.Instance.Alert (LangHelper.getLang(PConst.lng_requesthasbeensent),
                LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_ok));
            await noti.Notify (Plugin.Toasts.ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success),
                LangHelper.getLang(PConst.lng_cparm, sys.name), PConst.NotifTime);
        }

        /// <summary>
        /// Disarms the system. Like armSystem, it names sys in its toast.
        /// </summary>
        private async Task disArmSystem()
        {
            SmsService.Disarm ();
            Acr.UserDialogs.UserDialogs.Instance.Alert (LangHelper.getLang(PConst.lng_requesthasbeensent),
                LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_ok));
            await noti.Notify (Plugin.Toasts.ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success),
                LangHelper.getLang(PConst.lng_cpdisarm, sys.name), PConst.NotifTime);
        }

        /// <summary>
        /// Requests the output status. This method only confirms that the request went out; no
        /// status is read back here.
        /// </summary>
        private async Task getOutStat()
        {
            SmsService.Outstat ();
            Acr.UserDialogs.UserDialogs.Instance.Alert (LangHelper.getLang(PConst.lng_requesthasbeensent),
                LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_ok));
            await noti.Notify (Plugin.Toasts.ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success),
                LangHelper.getLang(PConst.lng_cpoutstat), PConst.NotifTime);
        }

        /// <summary>
        /// Sends the phone line toggle command, then confirms it with the alert and a toast shown
        /// for PConst.NotifTime.
        /// </summary>
        private async Task togglePhoneCall()
        {
            SmsService.TogglePhoneCall ();
            Acr.UserDialogs.UserDialogs.Instance.Alert (LangHelper.getLang(PConst.lng_requesthasbeensent),
                LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_ok));
            await noti.Notify (Plugin.Toasts.ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success),
                LangHelper.getLang(PConst.lng_cptogglepc), PConst.NotifTime);
        }
    }
}
