/*
 * Lets the user edit the name, telephone number and four-digit PIN of one ConnectedSystem record,
 * picked by the "sid" intent extra. OnCreate loads the record, sets the localized labels, wires a
 * save handler, then fills the fields with the stored values. The save handler checks the fields
 * in the order name, telephone, PIN. It stops at the first failure and shows an error on that
 * field. Only when all three pass does it copy the trimmed text into the shared cs instance and
 * call Update, and the screen closes only after a successful update.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using static Android.Views.View;
using Android.Views;
using Android.Text;
using SQLite;
using Plugin.Toasts;

namespace SecurityAlarm
{
    [Activity(Label = "ConnectedSystemEditActivity")]
    public class ConnectedSystemEditActivity : Activity
    {

        /// <summary>
        /// Record being edited. It is set once in OnCreate and read by the save handler, which
        /// writes the edited values back into this same object before updating it.
        /// </summary>
        ConnectedSystem cs = null;

        /// <summary>
        /// constructor...
        /// </summary>
        public ConnectedSystemEditActivity() {

        }

        /// <summary>
        /// on create...
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override async void OnCreate(Bundle savedInstanceState) {

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ConnectedSystemEdit);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            Title = LangHelper.getLang(PConst.lng_connectsystemEditTitle);

            // -1 is the fallback when the caller passed no "sid" extra, so the screen closes
            // rather than editing nothing.
            int id = Intent.GetIntExtra("sid", -1);
            if (id == -1) {
                Finish();
                return;
            }
            // OnCreate is async void, so the lifecycle carries on while this load runs. Everything
            // below, including the click handler, is set up only after the record arrives, and a
            // missing record closes the activity.
            cs = await ConnectedSystem.Get(id);
            if (cs == null) {
                Finish();
                return;
            }

            //create...
            var btnSave = FindViewById<Button>(Resource.Id.btnSave);
            var inputName = FindViewById<EditText>(Resource.Id.cg_nameEdit);
            var inputPIN = FindViewById<EditText>(Resource.Id.cg_pincodeEdit);
            var inputTel = FindViewById<EditText>(Resource.Id.cg_telEdit);
            var inputLblName = FindViewById<TextView>(Resource.Id.cg_nameTitle);
            var inputLblPIN = FindViewById<TextView>(Resource.Id.cg_pinTitle);
            var inputLblTel = FindViewById<TextView>(Resource.Id.cg_telTitle);
            var inputLblTitle = FindViewById<TextView>(Resource.Id.cs_editTitle);

            inputLblName.Text = LangHelper.getLang(PConst.lng_connectsystemLblName);
            inputLblTel.Text = LangHelper.getLang(PConst.lng_connectsystemLblTel);
            inputLblPIN.Text = LangHelper.getLang(PConst.lng_connectsystemLblCode);
            inputLblTitle.Text = LangHelper.getLang(PConst.lng_connectsystemEditCaption);

            //icon 
            var iconError = (Android.Graphics.Drawables.Drawable)null;

            //button...
            btnSave.Text = LangHelper.getLang(PConst.lng_update);
            // The handler reads the EditText values at click time, so it sees the values filled in
            // at the end of OnCreate or whatever the user has typed since.
            btnSave.Click += async delegate {

                var vd = new Validator();

                //empty...
                if (vd.isEmpty(inputName.Text)) {
                    inputName.SetError(LangHelper.getLang(PConst.lng_connectsystemNameEmpty), iconError);
                    inputName.RequestFocus();
                    return;
                }
                // Clears any error left from an earlier failed attempt once the name passes; the
                // telephone and PIN fields are cleared the same way below.
                inputName.Error = null;


                // tel..
                if (vd.isEmpty(inputTel.Text)) {
                    inputTel.SetError(LangHelper.getLang(PConst.lng_connectsystemTelEmpty), iconError);
                    inputTel.RequestFocus();
                    return;
                }
                else if (!vd.IsValidMobile(inputTel.Text)) {
                    inputTel.SetError(LangHelper.getLang(PConst.lng_connectsystemTelNotValid), iconError);
                    inputTel.RequestFocus();
                    return;
                }
                inputTel.Error = null;


                // pin...
                if (vd.isEmpty(inputPIN.Text)) {
                    inputPIN.SetError(LangHelper.getLang(PConst.lng_connectsystemCodeEmpty), iconError);
                    inputPIN.RequestFocus();
                    return;
                }
                else if (!vd.isBetween(inputPIN.Text, 4, 4)) {
                    inputPIN.SetError(LangHelper.getLang(PConst.lng_connectsystemCodeFour), iconError);
                    inputPIN.RequestFocus();
                    return;
                }
                inputPIN.Error = null;


                //update...
                cs.name = inputName.Text.Trim();
                // Stored values are trimmed, so " Home " is saved as "Home", while the validation
                // above ran on the untrimmed text.
                cs.pass = inputPIN.Text.Trim();
                cs.tel = inputTel.Text.Trim();
                // The toast plugin is initialized with this activity on every save, before that
                // save's notificator is created.
                ToastNotificatorImplementation.Init(this);
                var notificator = new ToastNotificatorImplementation();
                try {

                    // A false result and a thrown exception both show the same try-again toast and
                    // leave the activity open, so the user can retry without losing input.
                    if (await cs.Update()) {
                        await notificator.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_connectsystemEditsuc), PConst.NotifTime);
                        Finish();
                    }
                    else {
                        await notificator.Notify(ToastNotificationType.Error, LangHelper.getLang(PConst.lng_error), LangHelper.getLang(PConst.lng_tryagain), PConst.NotifTime);
                    }

                }
                catch (Exception) {
                    await notificator.Notify(ToastNotificationType.Error, LangHelper.getLang(PConst.lng_error), LangHelper.getLang(PConst.lng_tryagain), PConst.NotifTime);
                }
            };


            // Caps typing at four characters. Together with the isBetween check, whose bounds are
            // both 4, a shorter PIN such as "123" is rejected on save with the four-digit message.
            inputPIN.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(4) });
            inputPIN.SetSingleLine();
            inputName.SetSingleLine();
            inputTel.SetSingleLine();

            // Telephone and PIN both get the numeric input class.
            inputTel.InputType = InputTypes.ClassNumber;
            inputPIN.InputType = InputTypes.ClassNumber;

            // Pre-fills the form with the loaded record's current values.
            inputName.Text = cs.name;
            inputPIN.Text = cs.pass;
            inputTel.Text = cs.tel;
        }

        /// <summary>
        /// Handles the action bar's up arrow, enabled in OnCreate, by closing this screen; any
        /// other item goes to the base handler.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item) {
            switch (item.ItemId) {
                case Android.Resource.Id.Home:
                    // app icon in action bar clicked; go home
                    Finish();
                    return true;
                default:
                    return base.OnMenuItemSelected(featureId, item);
            }
        }
    }
}
