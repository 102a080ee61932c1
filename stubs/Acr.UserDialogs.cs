// Stand-in for the Acr.UserDialogs library (Android only, not served by the package registry):
// each dialog opens on the device's screen, and the answer given there completes its task.
using System.Threading.Tasks;
using Android.App;
using Android.Host;

namespace Acr.UserDialogs
{
    public enum InputType { Number }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
        public InputType InputType { get; set; }
    }

    public class PromptResult
    {
        internal PromptResult(bool ok, string text) { Ok = ok; Text = text; }

        public bool Ok { get; }
        public string Text { get; }
    }

    public interface IUserDialogs
    {
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);
        Task<PromptResult> PromptAsync(PromptConfig config);
        void Alert(string message, string title, string okText);
    }

    public static class UserDialogs
    {
        /// <summary>
        /// Init keeps nothing here, while the real library keeps the activity to show its dialogs
        /// on; every dialog goes to Device.Current instead.
        /// </summary>
        public static void Init(Activity activity) { }

        public static IUserDialogs Instance { get; } = new DeviceDialogs();

        class DeviceDialogs : IUserDialogs
        {
            public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
            {
                var answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                Device.Current.ShowDialog(new Dialog("confirm", title, message, okText, cancelText, (ok, text) => answer.SetResult(ok)));
                return answer.Task;
            }

            public Task<PromptResult> PromptAsync(PromptConfig config)
            {
                var answer = new TaskCompletionSource<PromptResult>(TaskCreationOptions.RunContinuationsAsynchronously);
                Device.Current.ShowDialog(new Dialog("prompt", config.Title, config.Message, config.OkText, config.CancelText,
                    (ok, text) => answer.SetResult(new PromptResult(ok, ok ? text ?? "" : ""))));
                return answer.Task;
            }

            public void Alert(string message, string title, string okText) =>
                Device.Current.ShowDialog(new Dialog("alert", title, message, okText, null, (ok, text) => { }));
        }
    }
}
