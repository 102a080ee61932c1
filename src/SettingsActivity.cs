/*
 * Shows a settings menu of seven image buttons, each opening its own activity: connected systems,
 * language, SMS text, charge, registered numbers, and the two password changes. The action bar's
 * Up arrow is enabled and handled in OnMenuItemSelected by finishing this activity, which returns
 * to the screen below it on the back stack. Images are reloaded from LangHelper.getImg on every
 * resume, so a language changed while another screen was open shows on return.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Telephony;
namespace SecurityAlarm
{
    [Activity(Label = "SettingsActivity")]
    public class SettingsActivity : Activity
	{
		ImageButton ConSys, SetLang, SMSTxt, Charge,Registernumber,ChangePPass,ChangeCSPass;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.Settings);
			// Shows the Up arrow; pressing it arrives as Android.Resource.Id.Home in
			// OnMenuItemSelected.
			ActionBar.SetDisplayHomeAsUpEnabled(true);
			Title = LangHelper.getLang(PConst.lng_settings);
			ConSys = FindViewById<ImageButton>(Resource.Id.ConSysBtn);
			SetLang = FindViewById<ImageButton>(Resource.Id.SetLang);
			SMSTxt = FindViewById<ImageButton>(Resource.Id.SMSTxt);
			Charge = FindViewById<ImageButton>(Resource.Id.Charge);
			Registernumber = FindViewById<ImageButton>(Resource.Id.Registernumber);
			ChangePPass = FindViewById<ImageButton>(Resource.Id.ChangePPass);
			ChangeCSPass = FindViewById<ImageButton>(Resource.Id.ChangeCSPass);
			
			ConSys.Click += (a, c) => { StartActivity(typeof(ConnectedSystemsActivity)); };
			SetLang.Click += (a, c) => { StartActivity(typeof(SetLanguageActivity)); };
			SMSTxt.Click += (a, c) => { StartActivity(typeof(SetSMSTextActivity)); };
			Charge.Click += (a, c) => { StartActivity(typeof(ChargeActivity)); };
			Registernumber.Click += (a, c) => { StartActivity(typeof(RegisterNumbers)); };
			ChangePPass.Click += (a, c) => { StartActivity(typeof(PasswordActivity)); };
			ChangeCSPass.Click += (a, c) => { StartActivity(typeof(ConnectedSystemChangePasswordActivity)); };
		}
        protected override void OnResume()
        {
            base.OnResume();
            // Each name must match a drawable named with the language code as prefix, for example
            // code "en" plus "lang" gives enlang.
            ConSys.SetImageDrawable(LangHelper.getImg(this, "connnectedsystems"));
            SetLang.SetImageDrawable(LangHelper.getImg(this, "lang"));
            SMSTxt.SetImageDrawable(LangHelper.getImg(this, "smstext"));
            Registernumber.SetImageDrawable(LangHelper.getImg(this, "numregister"));
            Charge.SetImageDrawable(LangHelper.getImg(this, "simcard"));
			ChangePPass.SetImageDrawable(LangHelper.getImg(this,"pass"));
			ChangeCSPass.SetImageDrawable(LangHelper.getImg(this,"changecspass"));
        }
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            var itemId = item.ItemId;
            switch (itemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                // Other items go to the base handler, so its default behaviour and return value
                // are kept.
                default: return base.OnMenuItemSelected(featureId, item);
            }
        }
	}
}
