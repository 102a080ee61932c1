/*
 * Holds the form for adding an alarm unit: a name, a phone number and a four-digit PIN, with the
 * title, labels and messages taken from LangHelper. When the register button is clicked, the three
 * fields are checked in order with Validator. The first field that fails gets an error and the
 * focus, and the check stops there. Only when all three pass is a ConnectedSystem built and its
 * Save awaited. A true result shows a success toast and closes the activity; false or an exception
 * shows an error toast and leaves the form open.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Java.Util;
using Plugin.Toasts;
namespace SecurityAlarm
{
    [Activity(Label = "ConnectSystem")]
    public class ConnectSystem : Activity
    {
        public ConnectSystem()
            : base()
        {
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.connectSystem);
            // The Up arrow enabled here arrives as Android.Resource.Id.Home in OnMenuItemSelected,
            // which closes the activity.
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            Title = LangHelper.getLang(PConst.lng_connectsystemTitle);
            Button regest = FindViewById<Button>(Resource.Id.regestButton);
            EditText nameTxt = FindViewById<EditText>(Resource.Id.nameAlarmTxt);
            EditText pinTxt = FindViewById<EditText>(Resource.Id.pinAlarmTxt);
            EditText telTxt = FindViewById<EditText>(Resource.Id.telAlarmTxt);
            TextView Caption = FindViewById<TextView>(Resource.Id.Txt_Caption);
            TextView telLbl = FindViewById<TextView>(Resource.Id.Txt_Tel);
            TextView nameLbl = FindViewById<TextView>(Resource.Id.Txt_Name);
            TextView pinLbl = FindViewById<TextView>(Resource.Id.Txt_Pin);
            nameLbl.Text = LangHelper.getLang(PConst.lng_connectsystemLblName);
            telLbl.Text = LangHelper.getLang(PConst.lng_connectsystemLblTel);
            pinLbl.Text = LangHelper.getLang(PConst.lng_connectsystemLblCode);
            Caption.Text = LangHelper.getLang(PConst.lng_connectsystemCaption);
            Drawable iconError = null;
            regest.Text = LangHelper.getLang(PConst.lng_register);
            // The length filter stops typing after 4 characters, so the later isBetween(pin, 4, 4)
            // check can only fail for PINs of 1 to 3 characters.
            pinTxt.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(4) });
            pinTxt.SetSingleLine();
            nameTxt.SetSingleLine();
            telTxt.SetSingleLine();
            // Both the phone and PIN fields get a numeric keyboard; the phone text is still
            // checked for digits by IsValidMobile.
            telTxt.InputType = Android.Text.InputTypes.ClassNumber;
            pinTxt.InputType = Android.Text.InputTypes.ClassNumber;
            // The handler returns early on the first invalid field, so at most one error is shown
            // per click; a field that passes has its old Error cleared before the next field is
            // checked.
            regest.Click += async (sender, e) =>
            {
                Validator v = new Validator();
                
                if (v.isEmpty(nameTxt.Text))
                {
                    nameTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemNameEmpty), iconError);
                    nameTxt.RequestFocus();
                    return;
                }
                else
                {
                    nameTxt.Error = null;
                }
                // The phone check has two steps: empty text gets the empty message, anything else
                // must pass IsValidMobile; for example "0912345678" has 10 digits and fails the
                // 11-digit rule.
                if (v.isEmpty(telTxt.Text))
                {
                    telTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemTelEmpty), iconError);
                    telTxt.RequestFocus();
                    return;
                }
                else
                    if (!v.IsValidMobile(telTxt.Text))
                    {
                        telTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemTelNotValid), iconError);
                        telTxt.RequestFocus();
                        return;
                    }
                    else
                    {
                        telTxt.Error = null;
                    }
                if (v.isEmpty(pinTxt.Text))
                {
                    pinTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemCodeEmpty), iconError);
                    pinTxt.RequestFocus();
                    return;
                }
                else
                    if (!v.isBetween(pinTxt.Text, 4, 4))
                    {
                        pinTxt.SetError(LangHelper.getLang(PConst.lng_connectsystemCodeFour), iconError);
                        pinTxt.RequestFocus();
                        return;
                    }
                    else
                    {
                        pinTxt.Error = null;
                    }
                    // The raw field texts are stored; Validator trims only its own copies, so
                    // spaces around the name are kept.
                    ConnectedSystem cs = new ConnectedSystem(nameTxt.Text, telTxt.Text, pinTxt.Text);
                // The toast plugin is initialised with this activity before the notificator is
                // created; this runs again on every click that gets past validation.
                ToastNotificatorImplementation.Init(this, null);
                var notificator = new ToastNotificatorImplementation();
                try
                {
               
                 // On success the toast is awaited before Finish, so the message is started while
                 // the activity is still open.
                 if(  await cs.Save())
                {
                        await notificator.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_connectsystemsuc), PConst.NotifTime);
                        Finish();
                }
                else
                {
                        await notificator.Notify(ToastNotificationType.Error, LangHelper.getLang(PConst.lng_error), LangHelper.getLang(PConst.lng_connectsystemfailed), PConst.NotifTime);

                }
                    
                }
                catch (Exception ex)
                {
                        // An exception from Save gets the same message as a false result, and the
                        // form stays open so the user can retry.
                        await notificator.Notify(ToastNotificationType.Error, LangHelper.getLang(PConst.lng_error), LangHelper.getLang(PConst.lng_connectsystemfailed), PConst.NotifTime);

                }
            };
        }

        /// <summary>
        /// Only Home is handled here; every other menu item goes to the base implementation.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            var resourceId = item.ItemId;
            switch (resourceId)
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
