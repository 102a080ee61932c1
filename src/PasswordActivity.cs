/*
 * Lets the user turn password protection on or off and set its value, using the state stored by
 * SessionManager. showUI and hideUI show or hide the form (labels, fields and save button) and
 * keep showingUI in step, while UpdateActiveText sets the toggle caption to match. Turning
 * protection off from a secured state needs a confirm dialog and takes effect at once. Turning it
 * on only opens the form and sets isDirty until save stores the trimmed password. While isDirty is
 * set, Home disables the password and closes, and Back warns and stays.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Plugin.Toasts;
using Acr.UserDialogs;
namespace SecurityAlarm
{
    [Activity(Label = "PasswordActivity")]
    public class PasswordActivity : Activity
    {
        Button save;
        TextView passLbl;
        TextView conLbl;
        EditText passTxt;
        EditText conTxt;
        Button secPass;
        /// <summary>
        /// True while the password form is visible; changed only by showUI and hideUI.
        /// </summary>
        bool showingUI;
        /// <summary>
        /// Set when protection is switched on from the toggle and no password has been saved yet;
        /// Home and Back read it to handle leaving without one.
        /// </summary>
        bool isDirty;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Password);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            Title = LangHelper.getLang(PConst.lng_passwordTitle);
            SessionManager sm = new SessionManager();
            secPass = FindViewById<Button>(Resource.Id.ppasson);
            TextView caption = FindViewById<TextView>(Resource.Id.ppascaption);
            save = FindViewById<Button>(Resource.Id.ppassave);
            passLbl = FindViewById<TextView>(Resource.Id.lbloldpas);
            conLbl = FindViewById<TextView>(Resource.Id.lblnewpas2);
            passTxt = FindViewById<EditText>(Resource.Id.txtoldpas);
            conTxt = FindViewById<EditText>(Resource.Id.txtnewpas2);
            ToastNotificatorImplementation.Init(this);
            var noti = new ToastNotificatorImplementation();
            caption.Text = LangHelper.getLang(PConst.lng_ppascaption);
            passLbl.Text = LangHelper.getLang(PConst.lng_secPass);
            conLbl.Text = LangHelper.getLang(PConst.lng_secCon);
            save.Text = LangHelper.getLang(PConst.lng_register);
            // Starting state comes from the stored flag: a secured session opens with the form
            // visible and the button worded as an update, otherwise the form starts hidden.
            UpdateActiveText(sm.isPasswordSecured());
            if (sm.isPasswordSecured())
            {
                showUI();
                save.Text = LangHelper.getLang(PConst.lng_updateBtn);
            }
            else
            {
                hideUI();
            }
            secPass.Click += async (object sender, EventArgs e) =>
            {
                // The stored flag, not showingUI, picks the branch. Once a password is saved, a
                // tap asks for confirmation and then disables it; before that, taps only open and
                // close the form.
                if (sm.isPasswordSecured())
                {
                    UserDialogs.Init(this);
                    bool flag = await UDH.confirm(PConst.lng_sure, PConst.lng_disablepass);
                    if (flag)
                    {
                        sm.disablePassword();
                        UpdateActiveText(false);
                        hideUI();
                        noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_passwordprodisabled), PConst.NotifTime);
                    }
                }
                else
                {
                    // Opening the form marks the screen dirty and already shows the enabled toast
                    // and the Disable caption, though nothing is stored until save. Closing it
                    // again clears isDirty.
                    if (!showingUI)
                    {
                        isDirty = true;
                        showUI();
                        UpdateActiveText(true);
                        noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_passwordproenabled), PConst.NotifTime);
                    }
                    else
                    {
                        hideUI();
                        UpdateActiveText(false);
                        isDirty = false;
                    }

                }
            };
            save.Click += async (object sender, EventArgs e) =>
            {
                Validator v = new Validator();

                // The length check runs on the trimmed text that is stored, so surrounding spaces
                // neither count toward the 4 to 8 limit nor are saved.
                if (!v.isBetween(passTxt.Text.Trim(), 4, 8))
                {
                    passTxt.SetError(LangHelper.getLang(PConst.lng_paslimit), null);
                    passTxt.RequestFocus();
                    return;
                }
                else
                    passTxt.Error = null;
                // The match check compares both texts as typed; only the length check and the
                // stored value use the trimmed password.
                if (!v.isMatch(passTxt.Text, conTxt.Text))
                {
                    conTxt.SetError(LangHelper.getLang(PConst.lng_mismatch), null);
                    conTxt.RequestFocus();
                    return;
                }
                else
                    conTxt.Error = null;
                // The trimmed password is stored before the toast, and the screen closes once the
                // toast call has been awaited.
                sm.setPassword(passTxt.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_passwordsetted), PConst.NotifTime);
                this.Finish();
                

            };

        }
        /// <summary>
        /// A true flag means protection is on, so the toggle offers Disable; false offers Enable.
        /// </summary>
        private void UpdateActiveText(bool flag)
        {
            if (flag)
            {
                secPass.Text = LangHelper.getLang(PConst.lng_disable);

            }
            else
            {
                secPass.Text = LangHelper.getLang(PConst.lng_enable);
            }
        }
        private void hideUI()
        {
            showingUI = false;
            passLbl.Visibility = ViewStates.Gone;
            passTxt.Visibility = ViewStates.Gone;
            conLbl.Visibility = ViewStates.Gone;
            conTxt.Visibility = ViewStates.Gone;
            save.Visibility = ViewStates.Gone;

        }
        private void showUI()
        {
            showingUI = true;
            passLbl.Visibility = ViewStates.Visible;
            passTxt.Visibility = ViewStates.Visible;
            conLbl.Visibility = ViewStates.Visible;
            conTxt.Visibility = ViewStates.Visible;
            save.Visibility = ViewStates.Visible;
        }
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {

            switch (item.ItemId)
            {


                // The up arrow enabled in OnCreate arrives here. If protection was switched on but
                // never saved, it is disabled before closing, so the stored state is not left
                // enabled without a password.
                case Android.Resource.Id.Home:
                    if (isDirty)
                    {
                        new SessionManager().disablePassword();
                    }
                    this.Finish();
                    return true;

            }

            return base.OnMenuItemSelected(featureId, item);
        }
        /// <summary>
        /// Back closes the screen only when nothing is pending. With isDirty set it shows a warning
        /// toast and stays, leaving save, Home or switching the toggle off as the ways out.
        /// </summary>
        public override async void OnBackPressed()
        {
            if (isDirty)
            { 
            ToastNotificatorImplementation.Init(this);

            var noti = new ToastNotificatorImplementation();

            await noti.Notify(ToastNotificationType.Warning, LangHelper.getLang(PConst.lng_warning), LangHelper.getLang(PConst.lng_passwordnotsettedyet), PConst.NotifTime);
            }
            else
            {
                this.Finish();
            }
        }
    }
}
