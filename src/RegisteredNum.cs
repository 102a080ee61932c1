/*
 * Models phone numbers registered to a session as SQLite rows and fetches them by category. Each
 * row carries a session id (sid) and a row value, and each query pair picks its category by
 * requiring row to lie strictly between a lower and upper bound from PConst. Parameterless
 * overloads read the sid from SessionManager.GetCurrentSID, while the others take it from the
 * caller. Each method builds its own DBHelper, and the deletes run directly on its connection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using SQLite;

namespace SecurityAlarm
{
    public class RegisteredNum
    {
        /// <summary>
        /// SQLite-net needs a parameterless constructor to build objects from rows in
        /// Table&lt;RegisteredNum&gt;().
        /// </summary>
        public RegisteredNum() {  }
        /// <summary>
        /// The id stays unset here and is given by the database through the AutoIncrement key.
        /// </summary>
        public RegisteredNum(int row, string num, int sid)
        {
            this.row = row;
            this.number = num;
            this.sid = sid;
        }
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string number { get; set; }
        public int sid { get; set; }
        public int row { get; set; }

        public async Task<List<RegisteredNum>> getSmsNumbers()
        {
            DBHelper db = new DBHelper();
            SessionManager session = new SessionManager();
            // The sid is read once into a local, so the query filters on a plain value.
            int sId = session.GetCurrentSID();

            // Both bounds are exclusive, so with bounds 10 and 20 rows 11 to 19 match and rows 10
            // and 20 do not. Ordering by id returns numbers in insertion order, and no match gives
            // an empty list.
            List<RegisteredNum> registeredNumList = await db.GetConnection().Table<RegisteredNum>()
                .Where(r => r.sid == sId && r.row > PConst.smsLB && r.row < PConst.smsUB)
                .OrderBy(r => r.id)
                .ToListAsync();
            return registeredNumList;
        }

        public async Task<List<RegisteredNum>> getSmsNumbers(int sId)
        {
            DBHelper db = new DBHelper();

            List<RegisteredNum> registeredNumList = await db.GetConnection().Table<RegisteredNum>()
                .Where(r => r.sid == sId && r.row > PConst.smsLB && r.row < PConst.smsUB)
                .OrderBy(r => r.id)
                .ToListAsync();
            return registeredNumList;
        }

        public async Task<List<RegisteredNum>> getLineNumbers()
        {
            DBHelper db = new DBHelper();
            SessionManager session = new SessionManager();
            int sId = session.GetCurrentSID();

            // This is the same filter as the SMS query, but it uses the line bounds.
            List<RegisteredNum> registeredNumList = await db.GetConnection().Table<RegisteredNum>()
                .Where(r => r.sid == sId && r.row > PConst.lineLB && r.row < PConst.lineUB)
                .OrderBy(r => r.id)
                .ToListAsync();
            return registeredNumList;
        }

        public async Task<List<RegisteredNum>> getLineNumbers(int sId)
        {
            DBHelper db = new DBHelper();

            List<RegisteredNum> registeredNumList = await db.GetConnection().Table<RegisteredNum>()
                .Where(r => r.sid == sId && r.row > PConst.lineLB && r.row < PConst.lineUB)
                .OrderBy(r => r.id)
                .ToListAsync();
            return registeredNumList;
        }

        public async Task<List<RegisteredNum>> getGSMNumbers()
        {
            DBHelper db = new DBHelper();
            SessionManager session = new SessionManager();
            int sId = session.GetCurrentSID();

            // This is the same filter, but it uses the GSM bounds.
            List<RegisteredNum> registeredNumList = await db.GetConnection().Table<RegisteredNum>()
                .Where(r => r.sid == sId && r.row > PConst.gsmLB && r.row < PConst.gsmUB)
                .OrderBy(r => r.id)
                .ToListAsync();
            return registeredNumList;
        }

        public async Task<List<RegisteredNum>> getGSMNumbers(int sId)
        {
            DBHelper db = new DBHelper();

            List<RegisteredNum> registeredNumList = await db.GetConnection().Table<RegisteredNum>()
                .Where(r => r.sid == sId && r.row > PConst.gsmLB && r.row < PConst.gsmUB)
                .OrderBy(r => r.id)
                .ToListAsync();
            return registeredNumList;
        }

        public async Task<int> save()
        {
            DBHelper db = new DBHelper();
            return await db.update(this);
        }

        public async Task<int> delete()
        {
            DBHelper db = new DBHelper();
            // DeleteAsync matches on the primary key id, so an object that was never stored
            // deletes nothing and returns 0.
            return await db.GetConnection().DeleteAsync(this);
        }

        public static async Task<int> deleteAll(int sid)
        {
            DBHelper db = new DBHelper();
            // The sid is bound to the ? parameter, and every category for that session is removed.
            // The result is the number of rows deleted.
            return await db.GetConnection().ExecuteAsync("delete from RegisteredNum where sid = ?", sid);
        }
    }
}
