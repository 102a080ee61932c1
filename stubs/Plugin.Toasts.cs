// Stand-in for the Plugin.Toasts library (Android only, not served by the package registry): a
// toast shows on the device, which keeps it in its list of toasts.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Host;

namespace Plugin.Toasts
{
    public enum ToastNotificationType { Info, Success, Warning, Error }

    public interface IToastNotificator
    {
        Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null, bool clickable = true);
    }

    public class ToastNotificatorImplementation : IToastNotificator
    {
        /// <summary>The device shows toasts over whichever screen is up.</summary>
        public static void Init(Activity activity, object options = null) { }

        public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null, bool clickable = true)
        {
            Device.Current.ShowToast(new Toast(type.ToString(), title, description));
            return Task.FromResult(true);
        }
    }
}
