/*
 * Lets the user through to the home screen only after entering the stored password. OnCreate loads
 * the layout, fills its labels with localized text, and wires both the button and the keyboard
 * action to checkPassword. checkPassword compares the trimmed entry with the SessionManager value.
 * On a match, or when no password is stored, it hands off to redirectToMainPage. Otherwise it
 * shows an error toast and refocuses the field.
 */
using System;
using static Java.Text.Normalizer;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android;
using Android.Content.Res;
using Android.Webkit;
using Android.Net;
using System.Threading.Tasks;
using Plugin.Toasts;

namespace SecurityAlarm
{
    [Activity(Label = "Authorization")]
    public class Authorization : Activity
    {
        EditText pass;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view from the authorization layout resource
            SetContentView(Resource.Layout.authLayout);
            Title = LangHelper.getLang(PConst.lng_passwordTitle);

            var caption = FindViewById<TextView>(Resource.Id.authLayoutName);
            var submit = FindViewById<TextView>(Resource.Id.authLayoutDoAuth);
            // pass must be assigned here, because both handlers read its text through
            // checkPassword.
            pass = FindViewById<EditText>(Resource.Id.authLayoutPass);

            caption.Text = LangHelper.getLang(PConst.lng_authorizeCaption);
            submit.Text = LangHelper.getLang(PConst.lng_authorizeBtn);

            //Submit authentication
            submit.Click += async (sender, e) =>
            {
                await checkPassword();
            };

            //Submit authentication on enter key
            pass.EditorAction += async (sender, e) =>
            {
                await checkPassword();                
            };
        }

        private async Task checkPassword()
        {
            var sm = new SessionManager();

            // Toast support is initialised with this activity on every check, before either Notify
            // call below.
            ToastNotificatorImplementation.Init(this, null);
            if (pass.Text.Trim().Equals(string.Empty))
            {
                var notificator = new ToastNotificatorImplementation();
                await notificator.Notify(ToastNotificationType.Error, LangHelper.getLang(PConst.lng_error), LangHelper.getLang(PConst.lng_authFailedEmpty), PConst.NotifTime, null, true);
                pass.RequestFocus();
                return;
            }

            var password = sm.getPassword();
            // An empty stored password means none is set, so any non-blank entry is accepted.
            if (password.Equals(string.Empty))
            {
                redirectToMainPage();
                return;
            }
            else if (pass.Text.Trim().Equals(password))
            {
                redirectToMainPage();
                return;
            }
            else
            {
                var notificator = new ToastNotificatorImplementation();
                await notificator.Notify(ToastNotificationType.Error, LangHelper.getLang(PConst.lng_error), LangHelper.getLang(PConst.lng_authFailedWrong), PConst.NotifTime, null, true);
                pass.RequestFocus();
                return;
            }
        }

        private void redirectToMainPage()
        {
            // Finishing first removes this screen from the back stack, so Back from the home
            // screen does not return to the prompt.
            Finish();
            StartActivity(typeof(HomeActivity));
        }
    }
}
