/*
 * Shows the home screen as four image buttons: three open the control, settings and about screens,
 * and one finishes this activity. Button images are fetched again from LangHelper.getImg on every
 * resume, so they follow the language code stored by SessionManager, while the title is read only
 * once at creation.
 */
using Android.App;
using Android.Widget;
using Android.OS;

namespace SecurityAlarm
{
	[Activity(Label = "HomeActivity")]
	public class HomeActivity : Activity
	{
		ImageButton controlBtn,settingBtn,aboutusBtn,exitBtn;
	
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.Home);

   // Gives the Acr.UserDialogs library this activity so it can show its dialogs.
   Acr.UserDialogs.UserDialogs.Init(this);
			Title = LangHelper.getLang(PConst.lng_home);

            controlBtn = FindViewById<ImageButton>(Resource.Id.controlBtn);
            aboutusBtn = FindViewById<ImageButton>(Resource.Id.aboutusBtn);
            settingBtn = FindViewById<ImageButton>(Resource.Id.settingBtn);			
			exitBtn = FindViewById<ImageButton>(Resource.Id.exitBtn);

            exitBtn.Click += (a, c) => { Finish(); };
            aboutusBtn.Click += (a, c) => { StartActivity(typeof(aboutusActivity)); };
            settingBtn.Click += (a, c) => { StartActivity(typeof(SettingsActivity)); };
            controlBtn.Click += (a, c) => { StartActivity(typeof(ControlActivity)); };
		}
        protected override void OnResume()
        {
            base.OnResume();
            // If no drawable matches the language prefix plus this name, getImg returns null and
            // the button shows no image.
            settingBtn.SetImageDrawable(LangHelper.getImg(this, "settings"));
            exitBtn.SetImageDrawable(LangHelper.getImg(this, "exit"));
            controlBtn.SetImageDrawable(LangHelper.getImg(this, "cp"));
            aboutusBtn.SetImageDrawable(LangHelper.getImg(this, "about"));			
        }
	}
}
