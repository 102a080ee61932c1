/*
 * Stores one remote alarm system, with its name, phone number and password, as a SQLite row and
 * manages the child rows tied to it. Save writes the row through DBHelper. It then seeds numbered
 * RegisteredNum slots and coded SmsText entries, each tagged with the system's id. Delete removes
 * those children before the row itself. Static helpers fetch rows by id or list them all. The
 * prefix checks classify the phone number by its leading digits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Android.OS;
using Android.Content;
using Android.Telephony;
using AndroidHUD;
using Android.Widget;
using SQLite;

namespace SecurityAlarm
{
    public class ConnectedSystem
    {
        public ConnectedSystem() { }

        /// <summary>
        /// Every field is trimmed on construction, so a null argument throws here.
        /// </summary>
        public ConnectedSystem(string name, string tel, string pass)
        {
            this.name = name.Trim();
            this.tel = tel.Trim();
            this.pass = pass.Trim();
        }

        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string name { get; set; }
        public string tel { get; set; }
        public string pass { get; set; }


        public override string ToString()
        {
            return name + " ( " + tel + " )";
        }

        /// <summary>
        /// This returns the same list as StaticGetAll but needs an instance to call.
        /// </summary>
        public async Task<List<ConnectedSystem>> GetAll()
        {
            List<ConnectedSystem> systemList = new List<ConnectedSystem>();
            var dbHelper = new DBHelper();
            systemList = await dbHelper.GetConnection().Table<ConnectedSystem>().ToListAsync();
            return systemList;
        }

        public async Task<bool> Save()
        {
            var dbHelper = new DBHelper();
            int lastInsertedId = await dbHelper.insertUpdateData(this);
            // A zero result from the save counts as failure, and no child rows are created.
            if (lastInsertedId == 0) return false;

            // The child rows are linked by this id, which is read after the save call, so new
            // systems depend on it holding the stored row's key.
            int sid = this.id;
            //Add 30 registered numbers
            RegisteredNum[] regNums = new RegisteredNum[30];
            // Slots are numbered from 1 with empty phone numbers: i = 0 gives slot 1 and i = 29
            // gives slot 30.
            for (int i = 0; i < 30; i++)
            {
                regNums[i] = new RegisteredNum((i + 1), string.Empty, sid);
            }
            int regLastId = await dbHelper.GetConnection().InsertAllAsync(regNums);

            //Add sms text
            SmsText[] smsTexts = new SmsText[15];
            smsTexts[0] = new SmsText("AA", "دزدگير فعال", sid);
            smsTexts[1] = new SmsText("AB", "دزدگير غيرفعال", sid);
            smsTexts[2] = new SmsText("AC", "خروجى ١ روشن", sid);
            smsTexts[3] = new SmsText("AD", "خروجى ١ خاموش", sid);
            smsTexts[4] = new SmsText("AE", "خروجى ۲ روشن", sid);
            smsTexts[5] = new SmsText("AF", "خروجى ۲ خاموش", sid);
            smsTexts[6] = new SmsText("AG", "خروجى ٣ روشن", sid);
            smsTexts[7] = new SmsText("AH", "خروجى ۳ خاموش", sid);
            smsTexts[8] = new SmsText("AI", "خروجى ۴ روشن", sid);
            smsTexts[9] = new SmsText("AJ", "خروجى ۴ خاموش", sid);
            smsTexts[10] = new SmsText("AK", "برق قطع شد", sid);
            smsTexts[11] = new SmsText("AL", "برق وصل شد", sid);
            smsTexts[12] = new SmsText("AM", "\u200Cآژیر", sid);
            smsTexts[13] = new SmsText("AN", "خط تلفن قطع", sid);
            int smsLastId = await dbHelper.GetConnection().InsertAllAsync(smsTexts);

            // Both values are inserted-row counts, so Save succeeds only if the slot insert and
            // the text insert each added rows.
            return (regLastId != 0 && smsLastId != 0);
        }

        public async Task<bool> Update()
        {
            var dbHelper = new DBHelper();
            int result = await dbHelper.update(this);
            // Update reports false whenever DBHelper.update returns zero affected rows.
            if (result == 0) return false;
            return true;
        }

        public async Task<int> Delete()
        {
            var dbHelper = new DBHelper();
            int numResult = await RegisteredNum.deleteAll(this.id);
            int txtResult = await SmsText.deleteAll(this.id);
            // The system row is deleted only when both child deletes report nonzero counts.
            // Otherwise this returns 0 and the row stays, even if one set of children was already
            // removed.
            return ((numResult != 0 && txtResult != 0) ? await dbHelper.GetConnection().DeleteAsync(this) : 0);
        }

        public static async Task<ConnectedSystem> Get(int sid)
        {
            var dbHelper = new DBHelper();
            // null when no row matches.
            return await dbHelper.GetConnection().Table<ConnectedSystem>().Where(r => r.id == sid).FirstOrDefaultAsync();
        }

        public static async Task<ConnectedSystem> GetFirstDeactivated(int sid)
        {
            var dbHelper = new DBHelper();
            // This returns the first row whose id differs from sid. Unlike Get, FirstAsync fails
            // instead of yielding null when no other row exists.
            return await dbHelper.GetConnection().Table<ConnectedSystem>().Where(r => r.id != sid).FirstAsync();
        }

        public static async Task<List<ConnectedSystem>> StaticGetAll()
        {
            var dbHelper = new DBHelper();
            return await dbHelper.GetConnection().Table<ConnectedSystem>().ToListAsync();
        }

        /// <summary>
        /// These checks look only at how tel starts. 090 and 093 match here, while 0920 and 0921
        /// fall under IsRightel, so the groups never overlap.
        /// </summary>
        public bool IsIrancell() { return tel.StartsWith("093", StringComparison.OrdinalIgnoreCase) || tel.StartsWith("090", StringComparison.OrdinalIgnoreCase); }
        public bool IsMci() { return tel.StartsWith("091", StringComparison.OrdinalIgnoreCase); }
        public bool IsRightel() { return tel.StartsWith("0920", StringComparison.OrdinalIgnoreCase) || tel.StartsWith("0921", StringComparison.OrdinalIgnoreCase); }
    }
}
