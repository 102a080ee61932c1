/*
 * Resolves language-specific strings and drawables by prefixing a resource name with the language
 * code from SessionManager. Strings are found by reflection on the generated Resource.String
 * class, and drawables by name lookup at runtime. A missing resource yields an empty string or
 * null instead of an exception.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Java.Text;
using Java.Lang;
using Java.Lang.Reflect;

namespace SecurityAlarm
{
	public class LangHelper
	{
		public LangHelper ()
		{		
		}
		public static string getLang(string word)
		{
			SessionManager session = new SessionManager ();
			string lang=session.getLang();
			Context context = Android.App.Application.Context;
			string result;
			try
			{
				// The field name is code, underscore, word: code "en" and word "about" read field
				// en_about. A missing field makes GetField return null, so the call throws and the
				// catch below returns an empty string.
				int id = (int)typeof(Resource.String).GetField(lang + "_" + word).GetValue(null);	
				result =context.GetString(id);		
			}
			catch
			{
				result= string.Empty;		
			}
			return result;
		}	
		public static string getLang(string word,params Java.Lang.Object [] param)
		{
			SessionManager session = new SessionManager ();
			string lang=session.getLang();
			Context context = Android.App.Application.Context;
			string result;
			try
			{			
				int id = (int)typeof(Resource.String).GetField(lang + "_" + word).GetValue(null);	
				result= context.GetString(id,param);			
			}
			catch
			{
				result= string.Empty;			
			}			
			return result;
		}		
		public static Drawable getImg(Context context,string word)
		{
		SessionManager session = new SessionManager ();
		string lang=session.getLang();
		try {
		// Unlike getLang, no underscore joins the parts: code "en" and "exit" look up drawable
		// enexit, and GetIdentifier returns 0 when it is absent.
		int id =context.Resources.GetIdentifier(lang + word, "drawable", context.PackageName);
		if (id == 0)
		return null;
		return context.Resources.GetDrawable (id);
		} catch (System.Exception exception)
		{
		System.Console.WriteLine(exception.Message); 
		return null;
		}
		}			
	}
}
