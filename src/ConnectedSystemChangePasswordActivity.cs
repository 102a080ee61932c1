/*
 * Lets the user change the four-digit PIN of a connected system. OnCreate sets localized labels
 * and loads the current system and the list of all systems. It then fills a spinner, and choosing
 * another entry there makes that system current and clears the PIN fields. The save button runs
 * checks in a fixed order on the old, new and confirmation PINs and on the stored pass of the
 * selected system. If all pass, it sends the new PIN through SmsService, shows a success toast and
 * closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Plugin.Toasts;
using Android.Views;
using Android.Widget;

namespace SecurityAlarm
{
	[Activity]
	public class ConnectedSystemChangePasswordActivity : Activity
	{
        private EditText OldPin;
        private EditText NewPin;
        private EditText ConPin;

        /// <summary>
        /// The system whose PIN is being changed. It is loaded from the session's current SID and
        /// replaced on each later spinner selection.
        /// </summary>
        private ConnectedSystem sys;

        private System.Collections.Generic.List<ConnectedSystem> Systems;

		/// <summary>
		/// Marks the first ItemSelected event. That event moves the spinner to the current system
		/// instead of counting as a user choice.
		/// </summary>
		private bool FirstTime = true;



        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);

			SetContentView(Resource.Layout.ConnectedSystemChangePasswordLayout);

			Title = LangHelper.getLang(PConst.lng_connectedsystemchangepassword);

            SessionManager sm = new SessionManager();

            Spinner ConnectedSystems = FindViewById<Spinner>(Resource.Id.cspassconnectedsystem);

			TextView ActiveCSName = FindViewById<TextView>(Resource.Id.activecsname);
            ActiveCSName.Text = LangHelper.getLang(PConst.lng_activeCS);

			TextView OldPinLbl = FindViewById<TextView>(Resource.Id.cspassOldPinLbl);
			TextView NewPinLbl = FindViewById<TextView>(Resource.Id.cspassNewPinLbl);
			TextView ConPinLbl = FindViewById<TextView>(Resource.Id.cspassConPinLbl);

			Button btnSave = FindViewById<Button>(Resource.Id.cspassSaveBtn);

			OldPin = FindViewById<EditText>(Resource.Id.cspassOldpin);
			NewPin = FindViewById<EditText>(Resource.Id.cspassNewPin);
			ConPin = FindViewById<EditText>(Resource.Id.cspassConPin);

			OldPinLbl.Text = LangHelper.getLang(PConst.lng_OldPinLbl);
			NewPinLbl.Text = LangHelper.getLang(PConst.lng_NewPinLbl);
			ConPinLbl.Text = LangHelper.getLang(PConst.lng_ConPinLbl);

			btnSave.Text = LangHelper.getLang(PConst.lng_savePin);

			// The click handler is attached here, before the awaits below finish loading sys and
			// Systems.
			btnSave.Click += ChangeConnectedSystemPin;

            this.sys = await ConnectedSystem.Get(sm.GetCurrentSID());
            this.Systems = await ConnectedSystem.StaticGetAll();

            //If there is no Systems, return to the parent Activity
            if (Systems == null)
            {
              Finish();
              return;
            }

            ConnectedSystems.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, Systems);
            ConnectedSystems.Prompt = LangHelper.getLang(PConst.lng_SelectSystem);

            ConnectedSystems.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
            {
              if (Systems == null)
                return;

              if (FirstTime)
              {
                // Looks up the current system by id so the spinner shows it, without changing the
                // session.
                int index = Systems.FindIndex(r => (r.id == this.sys.id));
                ConnectedSystems.SetSelection(index);
                FirstTime = false;
              }
              else
              {
                // Stores the choice in the session and clears the fields, so PINs typed for the
                // previous system are not kept.
                sm.setCurrentSystem(Systems[e.Position]);
                this.sys = Systems[e.Position];
                ClearAllFields();
              }
            };
        }






        /// <summary>
        /// Each failed check sets an error on one field, focuses it and returns, so only the first
        /// failure is shown. For example, old PIN "12a4" fails the numeric check before the length
        /// check runs. The comparison with sys.pass comes after the format checks.
        /// </summary>
        private async void ChangeConnectedSystemPin(object sender, EventArgs e)
        {
          Validator validator = new Validator();

          if (validator.isEmpty(OldPin))
          {
            OldPin.SetError(LangHelper.getLang(PConst.lng_pinrequired), null);
            OldPin.RequestFocus();
            return;
          }

          if (!validator.isNum(OldPin))
          {
            OldPin.SetError(LangHelper.getLang(PConst.lng_pinnum), null);
            OldPin.RequestFocus();
            return;
          }

          if (!validator.isMatchLength(OldPin, 4))
          {
            OldPin.SetError(LangHelper.getLang(PConst.lng_pinlen), null);
            OldPin.RequestFocus();
            return;
          }

          if (validator.isEmpty(NewPin))
          {
            NewPin.SetError(LangHelper.getLang(PConst.lng_pinrequired), null);
            NewPin.RequestFocus();
            return;
          }

          if (!validator.isNum(NewPin))
          {
            NewPin.SetError(LangHelper.getLang(PConst.lng_pinnum), null);
            NewPin.RequestFocus();
            return;
          }

          if (!validator.isMatchLength(NewPin, 4))
          {

            NewPin.SetError(LangHelper.getLang(PConst.lng_pinlen), null);
            NewPin.RequestFocus();
            return;
          }

          if (!validator.isMatch(NewPin, ConPin))
          {
            ConPin.SetError(LangHelper.getLang(PConst.lng_newpinmismatch), null);
            ConPin.RequestFocus();
            return;
          }

          // Compares the typed old PIN with the stored pass of the system currently selected in
          // sys.
          if (!validator.isMatch(OldPin.Text, sys.pass))
          {
            OldPin.SetError(LangHelper.getLang(PConst.lng_currentpinnotmatched), null);
            OldPin.RequestFocus();
            return;
          }

          // Rejects a new PIN that is identical to the old one.
          if (validator.isMatch(OldPin, NewPin))
          {
            NewPin.SetError(LangHelper.getLang(PConst.lng_samepin), null);
            NewPin.RequestFocus();
            return;
          }

          // Only the trimmed new PIN is passed. The screen does not wait for any reply, and the
          // toast reports only that the request was sent.
          SmsService.ChangePin(NewPin.Text.Trim());

          // Init is called before a notificator is created.
          ToastNotificatorImplementation.Init(this);
          var notificator = new ToastNotificatorImplementation();
          await notificator.Notify(ToastNotificationType.Success, LangHelper.getLang(PConst.lng_success), LangHelper.getLang(PConst.lng_requesthasbeensent), PConst.NotifTime);

          // Runs after the toast call completes.
          Finish();

        }

		private void ClearAllFields()
		{
			OldPin.Text = string.Empty;
			NewPin.Text = string.Empty;
			ConPin.Text = string.Empty;
			OldPin.RequestFocus();
		}


        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The action bar's up button closes this screen.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnMenuItemSelected(featureId, item);
            }
        }

    }
}
