/*
 * Builds a tabbed screen with tabs for GSM, line and SMS numbers, plus a spinner listing every
 * connected system. OnCreate first loads the current system by the session ID, then adds the tabs,
 * then awaits the full system list. The spinner's first selection event only moves it to the
 * current system. Later selections store the chosen system in the session and return to the GSM
 * tab.
 */
using System;
using System.Collections.Generic;
using SecurityAlarm;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Android.App;

namespace SecurityAlarm
{
	[Activity(Label = "RegisterNumbers")]			
	public class RegisterNumbers : global::Android.App.TabActivity
	{
		protected override async void OnCreate(global::Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.RegisterNumbers);
			ActionBar.SetDisplayHomeAsUpEnabled(true);
			Title = LangHelper.getLang(PConst.lng_registerNumber);
			TextView tvActiveSystem = FindViewById<TextView>(Resource.Id.registerNumbersActiveSystem);
			var ConnectedSystems = FindViewById<Spinner>(Resource.Id.registerNumbersSystems);
			var sm = new SessionManager();
			// The spinner handler below captures sys and reassigns it on each later selection.
			var sys = await ConnectedSystem.Get(sm.GetCurrentSID());
			tvActiveSystem.Text = LangHelper.getLang(PConst.lng_activeCS);
			//Tab Gsm Number
			CreateTab(typeof(GsmNumberActivity), "gsmnumbers", LangHelper.getLang(PConst.lng_gsmnumber), Resource.Drawable.tabgsm);

			//Tab Line Number
			CreateTab(typeof(LineNumberActivity), "linenumbers", LangHelper.getLang(PConst.lng_linenumber), Resource.Drawable.tabline);

			//Tab Sms Number
			CreateTab(typeof(SmsNumberActivity), "smsnumbers", LangHelper.getLang(PConst.lng_smsnumber), Resource.Drawable.tabsms);

			//Set Connected Systems
			Systems = await ConnectedSystem.StaticGetAll();
			// With no list, the activity closes before the adapter or handler is attached.
			if (Systems == null)
			{
				Finish();
				return;
			}
			ConnectedSystems.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, Systems);
			ConnectedSystems.Prompt = "سیستم مورد نظر را انتخاب کنید";
			ConnectedSystems.ItemSelected += (sender, e) =>
			{
				if (Systems == null)
					return;
				// The first event is taken as the spinner's initial selection, so it only
				// positions the spinner on the session's current system instead of changing it.
				if (FirstTime)
				{
					var selectedIndex = Systems.FindIndex(r => r.id == sys.id);
					ConnectedSystems.SetSelection(selectedIndex);
					FirstTime = false;
				}
				else
				{
					sm.setCurrentSystem(Systems[e.Position]);
					sys = Systems[e.Position];
					TabHost.SetCurrentTabByTag("gsmnumbers");

				}
			};


		}

		private List<ConnectedSystem> Systems;
		/// <summary>
		/// Cleared after the first selection event, so only that event skips saving the system.
		/// </summary>
		private bool FirstTime = true;
		void CreateTab(Type activityType, string tag, string label, int drawableId = -1)
		{
			var intent = new Intent(this, activityType);
			intent.AddFlags(ActivityFlags.ClearTop);
			var spec = TabHost.NewTabSpec(tag);
			// -1 is the default and means no icon, so the tab shows only its label.
			if (drawableId != -1)
			{
				var drawable = Resources.GetDrawable(drawableId);
				spec.SetIndicator(label, drawable);
			}
			else
			{
				spec.SetIndicator(label);
			}
			spec.SetContent(intent);
			TabHost.AddTab(spec);
		}

		public override bool OnMenuItemSelected(int featureId, IMenuItem item)
		{
			switch (item.ItemId)
			{
				// Respond to the action bar's Up/Home button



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
