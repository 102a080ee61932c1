/*
 * Launcher activity that routes the user: it stops IncomingMsgService, then uses SessionManager
 * state to pick first-time setup, authorization or home, finishing itself in every case, and
 * restarts the service when destroyed.
 */
using Android.App;
using Android;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace SecurityAlarm
{
	[Activity(Label = "GSA-206", MainLauncher = true)]
	public class MainActivity : Activity
	{
		DBHelper db;

		public MainActivity()
		{
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            Intent svc = new Intent(this, typeof(IncomingMsgService));
            StopService(svc);

			db = new DBHelper();
			SessionManager manager = new SessionManager();
			if (!manager.isInitialized())
			{
				// First run only: the database is set up and PConst.En is stored as the language
				// before the language-selection screen opens.
				db.Setup();
				manager.setLang(PConst.En);
				Finish();
				StartActivity(typeof(SetupSetLanguageActivity));
			}
			else
			{
				if (manager.isPasswordSecured())
				{
					Finish();
					StartActivity(typeof(Authorization));
				}
				else
				{
					Finish();
					StartActivity(typeof(HomeActivity));
				}
			}
		}

		protected override void OnDestroy() {
            Intent svc = new Intent(this, typeof(IncomingMsgService));
            // Every OnCreate branch calls Finish, so this runs right after routing and the service
            // starts again.
            StartService(svc);
			base.OnDestroy();
		}
	}
}
