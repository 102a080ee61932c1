/*
 * Runs the first registration of an alarm system. It localizes a form for name, telephone and a
 * 4-digit PIN. On confirm it checks those fields in that order and stops at the first bad one,
 * showing an error and focusing it. Valid input becomes a ConnectedSystem, and its Save result
 * decides the path. On success the session is marked initialized, the system is stored as current
 * and this screen is replaced by setUpPasswordActivity. On false or an exception a failure toast
 * is shown and the form stays open.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Graphics.Drawables;
using Plugin.Toasts;
using Android.Text;
namespace SecurityAlarm
{
    [Activity(Label = "FirstSetup")]
    public class FirstSetup : Activity
    {
        public FirstSetup() : base() { }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.FirstSetup);
            Title = LangHelper.getLang(PConst.lng_firstSetupTitle);
            Button confirm = FindViewById<Button>(Resource.Id.btnConFirstSetUp);

            EditText nameTxt = FindViewById<EditText>(Resource.Id.txtFirstsetupName);
            EditText pinTxt = FindViewById<EditText>(Resource.Id.txtFirstsetupCode);
            EditText telTxt = FindViewById<EditText>(Resource.Id.txtFirstsetupTelephone);

            TextView caption = FindViewById<TextView>(Resource.Id.firstsetupclbl);
            TextView name = FindViewById<TextView>(Resource.Id.connameLbl);
            TextView code = FindViewById<TextView>(Resource.Id.lblpass);
            TextView tel = FindViewById<TextView>(Resource.Id.residents);

            name.Text = LangHelper.getLang(PConst.lng_connectsystemLblName);
            tel.Text = LangHelper.getLang(PConst.lng_connectsystemLblTel);
            code.Text = LangHelper.getLang(PConst.lng_connectsystemLblCode);
            caption.Text = LangHelper.getLang(PConst.lng_connectsystemCaption);
            // Passed as the icon to every SetError call in the click handler; it is never assigned
            // anything but null.
            Drawable iconError = null;
            confirm.Text = LangHelper.getLang(PConst.lng_register);
            // Caps the PIN field at 4 characters as typed; the bounds check in the click handler
            // uses the same number.
            pinTxt.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(4) });

            pinTxt.SetSingleLine();
            nameTxt.SetSingleLine();
            telTxt.SetSingleLine();
            // The numeric input class only changes the keyboard for telephone and PIN; the click
            // handler still checks both values itself.
            telTxt.InputType = InputTypes.ClassNumber;
            pinTxt.InputType = InputTypes.ClassNumber;



            // A passing field has its Error cleared, so a message left from an earlier tap goes
            // away once that field is fixed. The return on the first failure means later fields
            // are not checked in the same tap.
            confirm.Click += async (object sender, EventArgs e) =>
            {
                Validator v = new Validator();
                if (v.isEmpty(nameTxt.Text))
                {
                    nameTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemNameEmpty), iconError);
                    nameTxt.RequestFocus();
                    return;
                }
                else
                    nameTxt.Error = null;
                if (v.isEmpty(telTxt.Text))
                {
                    telTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemTelEmpty), iconError);
                    telTxt.RequestFocus();
                    return;
                }
                else if (!v.IsValidMobile(telTxt.Text))
                {
                    telTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemTelNotValid), iconError);
                    telTxt.RequestFocus();
                    return;
                }
                else
                    telTxt.Error = null;
                if (v.isEmpty(pinTxt.Text))
                {
                    pinTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemCodeEmpty), iconError);
                    pinTxt.RequestFocus();
                    return;
                }
                else if(!v.isBetween(pinTxt.Text, 4, 4))
                {
                    pinTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemCodeFour), iconError);
                    pinTxt.RequestFocus();
                    return;

                }
                else
                    pinTxt.Error = null;
                ConnectedSystem system = new ConnectedSystem(nameTxt.Text, telTxt.Text, pinTxt.Text);
                
                
                    // The toast plugin is initialized with this activity before the notificator is
                    // created; every result toast below goes through that notificator.
                    ToastNotificatorImplementation.Init(this);
                    var notificator = new ToastNotificatorImplementation();
                    bool result = false;
                try
                {
                    // A thrown exception and a false result end the same way, with the same
                    // failure toast, so the user cannot tell them apart.
                    result = await system.Save();

                    if (result!=false)
                        {
                        await notificator.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_connectsystemsuc), PConst.NotifTime);
                        // Session state is written only after a true save result and after the
                        // success toast has been awaited.
                        SessionManager manager = new SessionManager();
                        manager.setInitialized();
                        manager.setCurrentSystem(system);
                        // Finishing removes this form from the back stack before the password
                        // setup screen is started.
                        this.Finish();
                        this.StartActivity(typeof(setUpPasswordActivity));
                    }

                    else
                    {
                         await notificator.Notify(ToastNotificationType.Error, LangHelper.getLang(PConst.lng_error), LangHelper.getLang(PConst.lng_connectsystemfailed), PConst.NotifTime);

                    }
                }
                catch (Exception)
                {
                    await notificator.Notify(ToastNotificationType.Error, LangHelper.getLang(PConst.lng_error), LangHelper.getLang(PConst.lng_connectsystemfailed), PConst.NotifTime);

                }




            };
        }
    }
}
