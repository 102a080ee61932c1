/*
 * Lets the user edit fourteen SMS texts, each keyed by a two-letter code from "AA" to "AN", and
 * pick the current connected system. OnCreate localizes the labels and buttons, loads every stored
 * text and places each one into its box by code, then wires one save button per box. Each button
 * checks its box (not empty, and within a length limit that depends on whether Validator finds
 * Unicode characters) and then hands the trimmed text and its code to SmsService and shows a
 * success toast. Last, a spinner is filled with the connected systems: its first selection event
 * moves it to the session's current system, and later events write the user's choice back through
 * SessionManager. If either load returns null, the screen closes.
 */
using System;
using System.Linq;

using Android.App;
using Android.OS;

using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using Android.Content;
using Plugin.Toasts;

namespace SecurityAlarm
{
    /// <summary>
    /// The screen has no layout logic of its own beyond the setsmstext layout; all wiring happens
    /// in OnCreate, and all behaviour lives in the click and selection handlers it attaches.
    /// </summary>
    [Activity(Label = "SetSMSTextActivity")]
    public class SetSMSTextActivity : Activity
    {
        /// <summary>
        /// Holds the texts loaded in OnCreate as an array. Once filled, it is only read while the
        /// boxes are filled; saves go straight to SmsService and do not change it.
        /// </summary>
        SmsText[] smsText;
        /// <summary>
        /// The list bound to the spinner. Selection events index into it by position, so it must
        /// stay the same list the adapter was built from.
        /// </summary>
        List<ConnectedSystem> Systems;
        /// <summary>
        /// True until the spinner's first selection event. That event moves the selection to the
        /// current system instead of saving, so the session is not changed just by opening the
        /// screen.
        /// </summary>
        bool FirstTime = true;
        /// <summary>
        /// The method is async void, so Android resumes it after each await. The layout is shown at
        /// once, but the save buttons get their handlers only after the texts have loaded, and the
        /// spinner gets its adapter only after the systems have loaded.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Shows the up arrow in the action bar; pressing it arrives in OnMenuItemSelected as
            // the Home item, which closes the screen.
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetContentView(Resource.Layout.setsmstext);
            // All visible strings come from LangHelper keyed by PConst constants, so the screen
            // follows the app's chosen language rather than Android resources.
            this.Title = LangHelper.getLang(PConst.lng_smstextTitle);

            // Fourteen captions, one above each text box; they are only given localized text and
            // have no handlers.
            TextView lblARM = FindViewById<TextView>(Resource.Id.lblARM);
            TextView lblDISARM = FindViewById<TextView>(Resource.Id.lblDISARM);
            TextView lblSetOUT1 = FindViewById<TextView>(Resource.Id.lblSetOUT1);
            TextView lblResetOUT1 = FindViewById<TextView>(Resource.Id.lblResetOUT1);
            TextView lblSetOUT2 = FindViewById<TextView>(Resource.Id.lblSetOUT2);
            TextView lblResetOUT2 = FindViewById<TextView>(Resource.Id.lblResetOUT2);
            TextView lblSetOUT3 = FindViewById<TextView>(Resource.Id.lblSetOUT3);
            TextView lblResetOUT3 = FindViewById<TextView>(Resource.Id.lblResetOUT3);
            TextView lblSetOUT4 = FindViewById<TextView>(Resource.Id.lblSetOUT4);
            TextView lblResetOUT4 = FindViewById<TextView>(Resource.Id.lblResetOUT4);
            TextView lblPD = FindViewById<TextView>(Resource.Id.lblPD);
            TextView lblPC = FindViewById<TextView>(Resource.Id.lblPC);
            TextView lblAlarm = FindViewById<TextView>(Resource.Id.lblAlarm);
            TextView lblLD = FindViewById<TextView>(Resource.Id.lblLD);

            // The editable boxes. Box n is always paired with button btnSetSn, and both use the
            // same code when loading and when saving.
            var txt1 = FindViewById<TextView>(Resource.Id.txt1);
            var txt2 = FindViewById<TextView>(Resource.Id.txt2);
            var txt3 = FindViewById<TextView>(Resource.Id.txt3);
            var txt4 = FindViewById<TextView>(Resource.Id.txt4);
            var txt5 = FindViewById<TextView>(Resource.Id.txt5);
            var txt6 = FindViewById<TextView>(Resource.Id.txt6);
            var txt7 = FindViewById<TextView>(Resource.Id.txt7);
            var txt8 = FindViewById<TextView>(Resource.Id.txt8);
            var txt9 = FindViewById<TextView>(Resource.Id.txt9);
            var txt10 = FindViewById<TextView>(Resource.Id.txt10);
            var txt11 = FindViewById<TextView>(Resource.Id.txt11);
            var txt12 = FindViewById<TextView>(Resource.Id.txt12);
            var txt13 = FindViewById<TextView>(Resource.Id.txt13);
            var txt14 = FindViewById<TextView>(Resource.Id.txt14);
            // One save button per box; each gets its own handler below that checks and stores only
            // its own box.
            var btnSetS1 = FindViewById<Button>(Resource.Id.btnSetS1);
            var btnSetS2 = FindViewById<Button>(Resource.Id.btnSetS2);
            var btnSetS3 = FindViewById<Button>(Resource.Id.btnSetS3);
            var btnSetS4 = FindViewById<Button>(Resource.Id.btnSetS4);
            var btnSetS5 = FindViewById<Button>(Resource.Id.btnSetS5);
            var btnSetS6 = FindViewById<Button>(Resource.Id.btnSetS6);
            var btnSetS7 = FindViewById<Button>(Resource.Id.btnSetS7);
            var btnSetS8 = FindViewById<Button>(Resource.Id.btnSetS8);
            var btnSetS9 = FindViewById<Button>(Resource.Id.btnSetS9);
            var btnSetS10 = FindViewById<Button>(Resource.Id.btnSetS10);
            var btnSetS11 = FindViewById<Button>(Resource.Id.btnSetS11);
            var btnSetS12 = FindViewById<Button>(Resource.Id.btnSetS12);
            var btnSetS13 = FindViewById<Button>(Resource.Id.btnSetS13);
            var btnSetS14 = FindViewById<Button>(Resource.Id.btnSetS14);
            // Spinner for choosing the active connected system, plus its caption.
            var ConnectedSystems = FindViewById<Spinner>(Resource.Id.ConnectedSystems);
            var lblConnectedSystems = FindViewById<TextView>(Resource.Id.lblConnectedSystems);

            // The same SessionManager instance is captured by the spinner handler, which uses it
            // to store the user's choice.
            SessionManager sm = new SessionManager();
            // The system stored as current in the session. It is captured by the spinner handler,
            // which uses its id to pick the starting row and then replaces it with each later
            // choice.
            ConnectedSystem sys = await ConnectedSystem.Get(sm.GetCurrentSID());

            lblConnectedSystems.Text = LangHelper.getLang(PConst.lng_activeCS);
            // All fourteen buttons share one localized caption; they differ only by the box and
            // code their handlers use.
            btnSetS1.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS2.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS3.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS4.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS5.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS6.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS7.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS8.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS9.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS10.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS11.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS12.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS13.Text = LangHelper.getLang(PConst.lng_register);
            btnSetS14.Text = LangHelper.getLang(PConst.lng_register);

            lblARM.Text = LangHelper.getLang(PConst.lng_SystemARM);
            lblDISARM.Text = LangHelper.getLang(PConst.lng_SystemDISARM);
            lblSetOUT1.Text = LangHelper.getLang(PConst.lng_SetOUT1);
            lblResetOUT1.Text = LangHelper.getLang(PConst.lng_ResetOUT1);
            lblSetOUT2.Text = LangHelper.getLang(PConst.lng_SetOUT2);
            lblResetOUT2.Text = LangHelper.getLang(PConst.lng_ResetOUT2);
            lblSetOUT3.Text = LangHelper.getLang(PConst.lng_SetOUT3);
            lblResetOUT3.Text = LangHelper.getLang(PConst.lng_ResetOUT3);
            lblSetOUT4.Text = LangHelper.getLang(PConst.lng_SetOUT4);
            lblResetOUT4.Text = LangHelper.getLang(PConst.lng_ResetOUT4);
            lblPD.Text = LangHelper.getLang(PConst.lng_PowerDisconnected);
            lblPC.Text = LangHelper.getLang(PConst.lng_PowerConnected);
            lblAlarm.Text = LangHelper.getLang(PConst.lng_Alarm);
            lblLD.Text = LangHelper.getLang(PConst.lng_LINEDisconnected);

            // Loads every stored SMS text. A null result closes the activity at once, before any
            // button handler or spinner adapter is attached.
            var smsTxts = await SmsText.getAll();
            if (smsTxts == null)
            {
                Finish();
                return;
            }
            // ToArray keeps the loaded texts in the field; the foreach below reads from that
            // array.
            smsText = smsTxts.ToArray();
            // Boxes whose code has no entry keep the layout's default text. If two entries share a
            // name, the later one in the list wins, because each match overwrites the box.
            foreach (SmsText txt in smsText)
            {
                // The name is the two-letter code. Names outside "AA" to "AN" match no case and
                // are skipped. These same literals are passed to setSmsText by the handlers, so a
                // code changed here must be changed there too.
                switch (txt.name)
                {
                    case "AA":
                        txt1.Text = txt.text;
                        break;
                    case "AB":
                        txt2.Text = txt.text;
                        break;
                    case "AC":
                        txt3.Text = txt.text;
                        break;
                    case "AD":
                        txt4.Text = txt.text;
                        break;
                    case "AE":
                        txt5.Text = txt.text;
                        break;
                    case "AF":
                        txt6.Text = txt.text;
                        break;
                    case "AG":
                        txt7.Text = txt.text;
                        break;
                    case "AH":
                        txt8.Text = txt.text;
                        break;
                    case "AI":
                        txt9.Text = txt.text;
                        break;
                    case "AJ":
                        txt10.Text = txt.text;
                        break;
                    case "AK":
                        txt11.Text = txt.text;
                        break;
                    case "AL":
                        txt12.Text = txt.text;
                        break;
                    case "AM":
                        txt13.Text = txt.text;
                        break;
                    case "AN":
                        txt14.Text = txt.text;
                        break;
                }
            }
            // One Validator is shared by all fourteen handlers; it supplies the empty check, the
            // Unicode check and the length check.
            Validator hv = new Validator();
            // Init is given this activity before the notificator is created; the single noti
            // instance is then shared by every handler to show its success toast.
            ToastNotificatorImplementation.Init(this);
            IToastNotificator noti = new ToastNotificatorImplementation();

            // Handler for code "AA" and txt1; the thirteen handlers below repeat these steps for
            // their own box and code. The steps: reject empty text, choose the length limit,
            // reject text over that limit, clear the error, save the trimmed text, show the toast.
            // Each failed check sets an error on the box, moves focus there and returns before
            // anything is saved.
            btnSetS1.Click += async (a, c) =>
            {

                // What counts as empty (for example, whether only spaces count) is decided by
                // Validator.isEmpty.
                if (hv.isEmpty(txt1.Text))
                {
                    txt1.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt1.RequestFocus();
                    return;
                }
                // The limit starts at PConst.AsciiMax and switches to PConst.UnicodeMax when
                // Validator reports a Unicode character, so a single such character applies the
                // other limit to the whole message.
                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt1.Text))
                    allowLen = PConst.UnicodeMax;

                // The length is measured on the text as typed, trailing spaces included; only the
                // copy passed to setSmsText is trimmed.
                if (hv.isMoreThan(txt1.Text, allowLen))
                {
                    txt1.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt1.RequestFocus();
                    return;
                }
                // Clears any error left from an earlier failed attempt once both checks pass.
                txt1.Error = null;
                // Sends the code and trimmed text on; the code must match the "AA" case used when
                // loading, or the saved text will not show in this box next time.
                setSmsText("AA", txt1.Text.Trim());
                // The success toast is awaited only after setSmsText returns; setSmsText gives
                // back no result for the handler to check.
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);
            };
            // Same steps as the txt1 handler, for code "AB" and txt2.
            btnSetS2.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt2.Text))
                {
                    txt2.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt2.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt2.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt2.Text, allowLen))
                {
                    txt2.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt2.RequestFocus();
                    return;
                }
                txt2.Error = null;
                setSmsText("AB", txt2.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };
            // Same steps for code "AC" and txt3.
            btnSetS3.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt3.Text))
                {
                    txt3.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt3.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt3.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt3.Text, allowLen))
                {
                    txt3.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt3.RequestFocus();
                    return;
                }
                txt3.Error = null;
                setSmsText("AC", txt3.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };
            // Same steps for code "AD" and txt4.
            btnSetS4.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt4.Text))
                {
                    txt4.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt4.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt4.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt4.Text, allowLen))
                {
                    txt4.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt4.RequestFocus();
                    return;
                }
                txt4.Error = null;
                setSmsText("AD", txt4.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };
            // Same steps for code "AE" and txt5.
            btnSetS5.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt5.Text))
                {
                    txt5.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt5.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt5.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt5.Text, allowLen))
                {
                    txt5.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt5.RequestFocus();
                    return;
                }
                txt5.Error = null;
                setSmsText("AE", txt5.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };
            // Same steps for code "AF" and txt6.
            btnSetS6.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt6.Text))
                {
                    txt6.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt6.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt6.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt6.Text, allowLen))
                {
                    txt6.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt6.RequestFocus();
                    return;
                }
                txt6.Error = null;
                setSmsText("AF", txt6.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };
            // Same steps for code "AG" and txt7.
            btnSetS7.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt7.Text))
                {
                    txt7.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt7.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt7.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt7.Text, allowLen))
                {
                    txt7.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt7.RequestFocus();
                    return;
                }
                txt7.Error = null;
                setSmsText("AG", txt7.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };
            // Same steps for code "AH" and txt8.
            btnSetS8.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt8.Text))
                {
                    txt8.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt8.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt8.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt8.Text, allowLen))
                {
                    txt8.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt8.RequestFocus();
                    return;
                }
                txt8.Error = null;
                setSmsText("AH", txt8.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };
            // Same steps for code "AI" and txt9.
            btnSetS9.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt9.Text))
                {
                    txt9.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt9.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt9.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt9.Text, allowLen))
                {
                    txt9.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt9.RequestFocus();
                    return;
                }
                txt9.Error = null;
                setSmsText("AI", txt9.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };
            // Same steps for code "AJ" and txt10.
            btnSetS10.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt10.Text))
                {
                    txt10.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt10.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt10.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt10.Text, allowLen))
                {
                    txt10.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt10.RequestFocus();
                    return;
                }
                txt10.Error = null;
                setSmsText("AJ", txt10.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };
            // Same steps for code "AK" and txt11.
            btnSetS11.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt11.Text))
                {
                    txt11.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt11.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt11.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt11.Text, allowLen))
                {
                    txt11.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt11.RequestFocus();
                    return;
                }
                txt11.Error = null;
                setSmsText("AK", txt11.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);
            };
        // Same steps for code "AL" and txt12.
        btnSetS12.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt12.Text))
                {
                    txt12.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt12.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt12.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt12.Text, allowLen))
                {
                    txt12.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt12.RequestFocus();
                    return;
                }
                txt12.Error = null;
                setSmsText("AL", txt12.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);
            };
        // Same steps for code "AM" and txt13.
        btnSetS13.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt13.Text))
                {
                    txt13.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt13.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt13.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt13.Text, allowLen))
                {
                    txt13.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt13.RequestFocus();
                    return;
                }
                txt13.Error = null;
                setSmsText("AM", txt13.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);
            };
            // Same steps for code "AN" and txt14.
            btnSetS14.Click += async (a, c) =>
            {

                if (hv.isEmpty(txt14.Text))
                {
                    txt14.SetError(LangHelper.getLang(PConst.lng_smstextEmpty), null);
                    txt14.RequestFocus();
                    return;
                }

                int allowLen = PConst.AsciiMax;
                if (hv.ContainsUnicodeCharacter(txt14.Text))
                    allowLen = PConst.UnicodeMax;

                if (hv.isMoreThan(txt14.Text, allowLen))
                {
                    txt14.SetError(LangHelper.getLang(PConst.lng_smstextTooLong), null);
                    txt14.RequestFocus();
                    return;
                }
                txt14.Error = null;
                setSmsText("AN", txt14.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_smsupdated), PConst.NotifTime, null);

            };

            // Loaded after all button handlers are attached, so the texts can be saved even if
            // this load later closes the screen.
            this.Systems = await ConnectedSystem.StaticGetAll();

            // A null list closes the screen before any adapter is set, so the selection handler
            // never runs against a missing list.
            if (this.Systems == null)
            {
                Finish();
                return;
            }
            // Create an ArrayAdapter using the string array and a default spinner layout
            ConnectedSystems.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, this.Systems);


            // The prompt is a fixed literal rather than a LangHelper string, so it does not follow
            // the language setting.
            ConnectedSystems.Prompt = "سیستم مورد نظر را انتخاب کنید";
            // Android raises this event for the spinner's first row as soon as the adapter is in
            // place, without any user action; FirstTime separates that event from real choices.
            ConnectedSystems.ItemSelected += (object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e) =>
            {
                // Guards against the list being null when an event arrives.
                if (this.Systems == null)
                    return;
                // On the first event, the code does not save row 0 but moves the spinner to the
                // row whose id matches the current system.
                if (this.FirstTime)
                {
                    // Finds the row whose id equals the id of the session's current system. For
                    // example, if that system is third in the list, index is 2.
                    int index = this.Systems.FindIndex(r => r.id == sys.id);
                    // If this moves the selection to another row, Android raises a new event;
                    // FirstTime is already false by then, so that event stores the same system
                    // again.
                    ConnectedSystems.SetSelection(index);
                    this.FirstTime = false;
                    return;
                }
                // e.Position indexes Systems directly, which holds because the adapter was built
                // from this list in the same order.
                sm.setCurrentSystem(this.Systems[e.Position]);
                // Keeps the captured sys in step with the session, since sys is what the
                // first-event branch reads.
                sys = this.Systems[e.Position];
            };


        }


        /// <summary>
        /// The only place the handlers reach the SMS service. It passes the code and text unchanged
        /// and returns nothing to the caller.
        /// </summary>
        private void setSmsText(string code, string text)
        {
            // Whatever SetSmsText returns is dropped here, so callers learn nothing about the
            // outcome.
            SmsService.SetSmsText(code, text);
        }

        /// <summary>
        /// The Home (up) item closes the screen. Returning true marks the item as handled, so base
        /// handling runs only for other items.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            int id = item.ItemId;
            // Android.Resource.Id.Home is the id of the up arrow shown by
            // SetDisplayHomeAsUpEnabled in OnCreate.
            if (id == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnMenuItemSelected(featureId, item);
        }

        /// <summary>
        /// Reports whether any character is above 255. For example, "é" is 233 and does not count,
        /// while an Arabic letter such as U+0639 is 1593 and does. An empty string gives false. The
        /// handlers call Validator.ContainsUnicodeCharacter, not this method.
        /// </summary>
        private bool ContainsUnicodeCharacter(string input)
        {
            const int MaxAnsiCode = 255;

            // Any stops at the first character above the limit, so the rest of the string is not
            // read once a match is found.
            return input.Any(c => c > MaxAnsiCode);
        }

    }
}
