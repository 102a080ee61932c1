/*
 * Shows a screen whose two image buttons set the app language to PConst.Fa or PConst.En. After
 * either choice it shows a success toast, then replaces itself with the FirstSetup screen.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using Plugin.Toasts;

namespace SecurityAlarm
{
    [Activity(Label = "SetupSetLanguageActivity")]
    public class SetupSetLanguageActivity : Activity
    {
        SessionManager sm;
        public SetupSetLanguageActivity(){
            
        }
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.setup_set_language);

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            Title = LangHelper.getLang(PConst.lng_setLang);
            ImageButton btn_fa = FindViewById<ImageButton>(Resource.Id.setup_select_fa);
            ImageButton btn_en = FindViewById<ImageButton>(Resource.Id.setup_select_en);
            sm = new SessionManager();
            btn_en.Enabled = true;
            btn_fa.Enabled = true;
            // The toast plugin is set up with this activity before either button can raise a
            // notification in toggleLanguage.
            ToastNotificatorImplementation.Init(this);
            btn_fa.Click += async (a, c) => {
                await toggleLanguage(PConst.Fa);
            };
            btn_en.Click += async (a, c) => {
                await toggleLanguage(PConst.En);
            };
        }
        /// <summary>
        /// Stores the choice in the session and awaits the success toast. It then finishes this
        /// activity before starting FirstSetup, so going back from FirstSetup does not return to
        /// this screen.
        /// </summary>
        private async Task toggleLanguage(string lng) {
            var notificator = new ToastNotificatorImplementation();

            sm.setLang(lng);
            await notificator.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_langSetted), PConst.NotifTime);
            this.Finish();
            this.StartActivity(typeof(FirstSetup));
        }
    }
}
