/*
 * Declares an empty public class with no fields or methods.
 */
using Android.Runtime;

namespace SecurityAlarm
{
	public class BaseModel
	{
	} // SecurityAlarm.BaseModel

} // SecurityAlarm
