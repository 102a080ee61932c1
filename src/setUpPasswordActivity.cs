/*
 * Offers the optional password step right after first registration. Save stores a trimmed password
 * of 4 to 8 characters, and skip turns password protection off. Both then close this screen, start
 * MainActivity and mark the session initialized. The back key is ignored, so the user moves on
 * through one of the two buttons.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Plugin.Toasts;
namespace SecurityAlarm
{
    [Activity(Label = "setUpPasswordActivity")]
    public class setUpPasswordActivity : Activity
    {
        Button save;
        TextView passLbl;
        TextView conLbl;
        EditText passTxt;
        EditText conTxt;
        Button skip;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.firstSetupPassword);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            Title = LangHelper.getLang(PConst.lng_passwordTitle);
            // This one SessionManager is captured by both click handlers.
            var sm = new SessionManager();
            TextView caption = FindViewById<TextView>(Resource.Id.ppascaption);
            save = FindViewById<Button>(Resource.Id.ppassave);
            skip = FindViewById<Button>(Resource.Id.skip);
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
            skip.Text = LangHelper.getLang(PConst.lng_skip);
            // Skip and save end with the same three steps in the same order: close this screen,
            // start MainActivity, then set the initialized flag.
            skip.Click += delegate
            {
                sm.disablePassword();
                this.Finish();
                this.StartActivity(typeof(MainActivity));
                sm.setInitialized();
            };
            save.Click += async (object sender, EventArgs e) =>
            {
                Validator v = new Validator();
                // Same 4 to 8 length and confirmation rules as the settings screen, with the same
                // length check on the trimmed text that is stored.
                if (!v.isBetween(passTxt.Text.Trim(), 4, 8))
                {
                    passTxt.SetError(LangHelper.getLang(PConst.lng_paslimit), null);
                    passTxt.RequestFocus();
                    return;
                }
                else
                    passTxt.Error = null;
                // The confirmation is compared with the password as typed, while the value passed
                // to setPassword is trimmed.
                if (!v.isMatch(passTxt.Text, conTxt.Text))
                {
                    conTxt.SetError(LangHelper.getLang(PConst.lng_mismatch), null);
                    conTxt.RequestFocus();
                    return;
                }
                else
                    conTxt.Error = null;

                // The screen closes and MainActivity starts only after the success toast call has
                // been awaited.
                sm.setPassword(passTxt.Text.Trim());
                await noti.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_passwordsetted), PConst.NotifTime);
                this.Finish();
                this.StartActivity(typeof(MainActivity));
                sm.setInitialized();
            };
        }
        /// <summary>
        /// The empty body swallows the back key, so neither an earlier screen nor an exit is
        /// reached this way; save or skip must be used.
        /// </summary>
        public override void OnBackPressed()
        {
        }
    }
}
