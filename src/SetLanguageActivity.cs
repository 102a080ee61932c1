/*
 * Lets the user switch the app language. The button for the language already stored in the session
 * is disabled, and tapping the other one calls SessionManager.toggleLang, shows a success toast
 * and closes the activity.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System.Threading.Tasks;
using Plugin.Toasts;
using Android.Views;
using System;


namespace SecurityAlarm
{

    [Activity]
    public class SetLanguageActivity : Activity
    {
        //Attributes
        private SessionManager sm;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.setlanguage);

            // Create your application here
            //Title
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            Title = LangHelper.getLang(PConst.lng_setLang);

            //Flag global
            ImageButton en = FindViewById<ImageButton>(Resource.Id.btnflagFr);
            ImageButton fa = FindViewById<ImageButton>(Resource.Id.btnFlagFa);

            sm = new SessionManager();
            // Only PConst.Fa disables the second button. Any other stored value disables the
            // first.
            if(sm.getLang() == PConst.Fa)
            {
                fa.Enabled = false;
            }
            else
            {
                en.Enabled = false;
            }

            // The toast plugin is initialised here once, before any click can reach
            // toggleLanguage.
            Plugin.Toasts.ToastNotificatorImplementation.Init(this);
            // Both buttons run the same toggle rather than setting a specific language, so the
            // result depends only on the value currently stored.
            en.Click += async (a, c) => await toggleLanguage();
            fa.Click += async (a, c) => await toggleLanguage();
        }
        private async Task toggleLanguage()
        {
            var noti = new ToastNotificatorImplementation();
            sm.toggleLang();

            await noti.Notify(ToastNotificationType.Success
                , LangHelper.getLang(PConst.lng_success)
                , LangHelper.getLang(PConst.lng_langSetted), PConst.NotifTime, null);

            // Finish runs only after the toast's Notify task completes.
            Finish();
        }


        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    {
                        Finish();
                        return true;
                    }
            }
            return base.OnMenuItemSelected(featureId, item);
        }
    }
}
