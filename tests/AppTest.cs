using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;
using SecurityAlarm;
using Xunit;

// The app keeps process-wide state (the running application, the database folder), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SecurityAlarm.Tests
{
    /// <summary>Runs the app on the device with a data folder of its own, driven as a person would.</summary>
    public abstract class AppTest : IDisposable
    {
        protected const string Tel = "09123456789";
        protected Device Phone;
        protected string Data = Path.Combine(Path.GetTempPath(), "securityalarm-tests", Guid.NewGuid().ToString("N"));

        // The listener service polls on a pool thread, which outlives the device of its test.
        static AppTest() => ThreadPool.SetMinThreads(100, 100);

        protected Device Launch() => Phone = Device.Boot(Assembly.Load("SecurityAlarm"), Data);

        /// <summary>First launch in English with unit Home, skipping the app password: ends on the home screen.</summary>
        protected Device SetUp(string tel = Tel)
        {
            Launch();
            Register(tel);
            Phone.Tap("skip");
            return Phone;
        }

        /// <summary>From the first language choice: English, then unit Home with code 1234; ends on the password setup.</summary>
        protected void Register(string tel = Tel)
        {
            Phone.Tap("setup_select_en");
            Fill(("txtFirstsetupName", "Home"), ("txtFirstsetupTelephone", tel), ("txtFirstsetupCode", "1234"));
            Phone.Tap("btnConFirstSetUp");
        }

        protected void Fill(params (string Id, string Text)[] fields)
        {
            foreach (var (id, text) in fields)
                Phone.Type(id, text);
        }

        protected void Open(params string[] taps)
        {
            foreach (var id in taps)
                Phone.Tap(id);
        }

        protected Type Screen => Phone.Top?.GetType();

        protected string Error(string id) => Phone.Find<Android.Widget.TextView>(id).Error;

        protected string Text(string id) => Phone.Find<Android.Widget.TextView>(id).Text;

        protected Toast LastToast => Phone.Toasts.Last();

        protected static Task<List<SMSQueue>> Queue() => new DBHelper().GetConnection().Table<SMSQueue>().OrderBy(q => q.id).ToListAsync();

        protected static Task<List<ConnectedSystem>> Units() => ConnectedSystem.StaticGetAll();

        public void Dispose()
        {
            Phone?.Stop();
            Assert.Empty(Phone?.Errors ?? new List<Exception>());
        }
    }
}
