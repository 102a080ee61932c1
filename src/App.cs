/*
 * Loads the bundled font asset sans.ttf when the application starts and uses Java reflection to
 * assign it to the static Typeface fields DEFAULT, MONOSPACE, SERIF and SANS_SERIF. ReplaceFont
 * finds the named field declared on the typeface's Java class, makes it accessible and writes it.
 * Any exception is printed and swallowed, so that default keeps its previous font.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace SecurityAlarm
{
	[Application]
	public class App : Application
	{

		public App()
		{
		}

		/// <summary>
		/// The runtime uses this constructor when it wraps an Application instance that already
		/// exists on the Java side.
		/// </summary>
		public App(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

		public override void OnCreate()
		{
			base.OnCreate();
			// Each call loads the asset again, so four separate Typeface objects are created from
			// the same file.
			FontsOverride.SetDefaultFont(this, "DEFAULT", "sans.ttf");
			FontsOverride.SetDefaultFont(this, "MONOSPACE", "sans.ttf");
			FontsOverride.SetDefaultFont(this, "SERIF", "sans.ttf");
			FontsOverride.SetDefaultFont(this, "SANS_SERIF", "sans.ttf");
		}
	}

	public class FontsOverride
	{

		public FontsOverride()
		{}

		public static void SetDefaultFont(Context context, string staticTypefaceFieldName, string fontAssetName) 
		{
			Typeface regular = Typeface.CreateFromAsset(context.Assets, fontAssetName);
			ReplaceFont(staticTypefaceFieldName, regular);
		}

		protected static void ReplaceFont(string staticTypefaceFieldName, Typeface newTypeface) 
		{
			try 
			{
				var staticField = newTypeface.Class.GetDeclaredField(staticTypefaceFieldName);
				staticField.Accessible = true;
				// The target is null because the field is static.
				staticField.Set(null, newTypeface);
			} 
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.Message);
			}
		}
	}


}
