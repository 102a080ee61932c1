/*
 * Activity that only inflates the Systempassword layout when created; it reads no intent data and
 * wires no view handlers.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace SecurityAlarm
{
	[Activity (Label = "Systempassword")]			
	public class Systempassword : Activity
	{
        public Systempassword() { }

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			
			// Create your application here
            SetContentView(Resource.Layout.Systempassword);
		}
	}
}
