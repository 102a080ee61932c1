/*
 * Stores outgoing SMS requests as SQLite rows tied to a connected system id, and sends them
 * through Android's SmsManager. Rows are added unsent by insert, fetched by last and sent by send.
 * Each database call builds its own DBHelper.
 */
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Telephony;
using Android.App;

namespace SecurityAlarm
{
    public class SMSQueue : BaseModel
    {
        public SMSQueue()
        { 
        }
        /// <summary>
        /// New requests start unsent; only send sets flag to true.
        /// </summary>
        public SMSQueue(string request, int sysid) { 
            this.request = request;
            this.sysid = sysid;
            this.flag = false;
        }
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string request { get; set; }
        public int sysid { get; set; }
        public bool flag { get; set; }
        public DateTime create_at { get; set; }

        public async Task<SMSQueue> last()
        {

            try
            {
                var hdb = new DBHelper();
                // Sorting by flag in descending order puts sent rows first, so an unsent row comes
                // back only when no row is sent. On an empty table FirstAsync throws, and the
                // catch turns that into null.
                return await hdb.GetConnection().Table<SMSQueue>().OrderByDescending(o => o.flag).FirstAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public async Task<bool> insert()
        {
            var hdb = new DBHelper();
            this.create_at = DateTime.Now.AddDays(99);
            return (await hdb.insertUpdateData(this) != 0);
        }
        public async Task<bool> save()
        {
            var hdb = new DBHelper();
            return (await hdb.update(this) != 0);
        }
        public async Task<int> delete()
        {
            var hdb = new DBHelper();
            return await hdb.GetConnection().DeleteAsync(this);
        }

        public async Task send()
        { 
            // A request whose system can't be found is deleted rather than sent.
            var conn = await ConnectedSystem.Get(sysid);
            if (conn == null) {
                await this.delete();
                return;
            }
            this.flag = true;
            this.create_at = DateTime.Now;
            await this.save();
            // No sent or delivery intents are passed, so the saved flag records only the hand-off
            // to SmsManager, not delivery.
            SmsManager.Default.SendTextMessage(conn.tel, null, this.request, null, null);
        }
    }
}
