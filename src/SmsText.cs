/*
 * Stores SMS command texts in a SQLite table through sqlite-net, with each row tied to a system by
 * sid. Static methods read or clear the rows for one system, and UpdateText saves a changed text
 * on an existing row. names() returns fifteen fixed language keys. FindSmsTextName maps a row,
 * found by its name in an array, to the key at the same position, so that array's order must match
 * names().
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SecurityAlarm
{
    public class SmsText
    {
        /// <summary>
        /// Auto-increment key assigned by SQLite on insert; UpdateAsync finds the row to change by
        /// this value.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string name { get; set; }
        public string text { get; set; }
        /// <summary>
        /// Id of the system this row belongs to; deleteAll and getAll filter on it.
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// constructor...
        /// </summary>
        public SmsText() {
        }

        /// <summary>
        /// constructor...
        /// </summary>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <param name="sid"></param>
        public SmsText(string name, string text, int sid) {
            this.name = name;
            this.text = text;
            this.sid = sid;
        }

        /// <summary>
        /// delete all sms of a system...
        /// </summary>
        /// <returns></returns>
        public static async Task<int> deleteAll(int sid) {
            DBHelper dbh = new DBHelper();
            // Parameterized delete of every row for the given sid. The result is the number of
            // rows removed, 0 when there were none.
            var result = await dbh.GetConnection().ExecuteAsync("delete from SmsText where sid = ?", new Object[] { sid });
            return result;
        }

        /// <summary>
        /// get all sms instructions for user...
        /// </summary>
        /// <returns></returns>
        public static async Task<List<SmsText>> getAll() {
            DBHelper dbh = new DBHelper();
            SessionManager sm = new SessionManager();
            // The system comes from the current session rather than a parameter, so the result
            // depends on whichever system is selected.
            int sid = sm.GetCurrentSID();
            return await dbh.GetConnection().Table<SmsText>().Where(r => r.sid == sid).ToListAsync();
        }

        /// <summary>
        /// update text....
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public async Task<int> UpdateText(string text) {
            DBHelper dbh = new DBHelper();
            // The new text is set on this object before the update, so it stays changed in memory
            // even if the update fails.
            this.text = text;
            var result = await dbh.GetConnection().UpdateAsync(this);
            return result;
        }

        /// <summary>
        /// all names...
        /// </summary>
        /// <returns></returns>
        public static string[] names() {
            // Order matters: FindSmsTextName indexes this array with a position taken from the
            // SmsText array.
            string[] names = new string[15];
            names[0] = PConst.lng_SystemARM;
            names[1] = PConst.lng_SystemDISARM;
            names[2] = PConst.lng_SetOUT1;
            names[3] = PConst.lng_ResetOUT1;
            names[4] = PConst.lng_SetOUT2;
            names[5] = PConst.lng_ResetOUT2;
            names[6] = PConst.lng_SetOUT3;
            names[7] = PConst.lng_ResetOUT3;
            names[8] = PConst.lng_SetOUT4;
            names[9] = PConst.lng_ResetOUT4;
            names[10] = PConst.lng_PowerDisconnected;
            names[11] = PConst.lng_PowerConnected;
            names[12] = PConst.lng_Alarm;
            names[13] = PConst.lng_RemoteControlArmed;
            names[14] = PConst.lng_RemoteControlDisarmed;
            return names;
        }

        /// <summary>
        /// Returns the names() entry at the index where list holds a row whose name equals str. For
        /// example, a match at list[2] gives lng_SetOUT1. Returns null when nothing matches or list
        /// is empty.
        /// </summary>
        public static string FindSmsTextName(SmsText[] list, string str) {
            for (int i = 0; i < list.Length; i++)
                if (list[i].name.Equals(str))
                    return names()[i];
            return null;
        }

        /// <summary>
        /// Same ordinal name match as FindSmsTextName, but returns the first matching row itself,
        /// or null.
        /// </summary>
        public static SmsText Find(SmsText[] list, string str) {
            for (int i = 0; i < list.Length; i++)
                if (list[i].name.Equals(str))
                    return list[i];
            return null;
        }
    }
}
