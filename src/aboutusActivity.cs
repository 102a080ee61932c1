/*
 * Shows an about screen that fills its labels from language strings and makes two labels
 * clickable. One opens the website through an ACTION_VIEW intent, and the other starts an
 * ACTION_SEND intent addressed to a fixed mail address. Up in the action bar finishes the
 * activity.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Net;
namespace SecurityAlarm
{
	[Activity(Label = "aboutusActivity")]
	public class aboutusActivity : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ActionBar.SetDisplayHomeAsUpEnabled(true);
			SetContentView(Resource.Layout.Aboutus);
			// Passes the word directly rather than a PConst name; the result is an empty string if
			// the current language has no matching entry.
			Title =LangHelper.getLang("aboutus");
			var about = FindViewById<TextView>(Resource.Id.aboutLBL);
			var website = FindViewById<TextView>(Resource.Id.websiteLBL);
			var email = FindViewById<TextView>(Resource.Id.emailLBL);
		website.Click+=((object sender,System.EventArgs e)=>
		{
			Uri uri = Uri.Parse("http://www.vendor.example");
			Intent intent = new Intent(Intent.ActionView, uri);
			StartActivity(intent);
		});
		email.Click+=((object sender,System.EventArgs e)=>
		{
			Intent intent = new Intent(Intent.ActionSend);  
			intent.PutExtra(Intent.ExtraEmail, new[] { "info@vendor.example" }); 
			// The message/rfc822 type limits the chooser to apps that handle email.
			intent.SetType("message/rfc822");
				StartActivity(intent);
		});			
			about.Text=LangHelper.getLang("about");
		}
	    public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            var itemId = item.ItemId;
            switch (itemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default: return base.OnMenuItemSelected(featureId, item);
            }
        }			
	}
}
