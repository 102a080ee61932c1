/*
 * Maps a SQLite table of key/value rows, each tagged with a session id (Sid). GetSystemMeta finds
 * a key for the current session from SessionManager. UpdateSystemMeta inserts a row when the sid
 * and key have no match, or otherwise changes Value and saves it through DBHelper.update.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace SecurityAlarm
{
    public class SystemMeta
    {
        public SystemMeta() { }

        public SystemMeta(int sid, string key, string value)
        {
            Key = key;
            Value = value;
            Sid = sid;
        }

        /// <summary>
        /// SQLite assigns Id on insert; the three-argument constructor leaves it 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        public int Sid { get; set; }

        public async Task<SystemMeta> GetSystemMeta(string key)
        {
            var db = new DBHelper();

            var sessionMgr = new SessionManager();
            var sId = sessionMgr.GetCurrentSID();

            // Gives null when no row matches, and the first match if several share the key.
            return await db.GetConnection().Table<SystemMeta>().Where(r => r.Sid == sId && r.Key.Equals(key)).FirstOrDefaultAsync();
        }

        public async Task UpdateSystemMeta(int sid, string key, string value)
        {
            var db = new DBHelper();

            var meta = await db.GetConnection().Table<SystemMeta>().Where(r => r.Sid == sid && r.Key.Equals(key)).FirstOrDefaultAsync();

            if (meta == null)
            {
                // insert new
                var newItem = new SystemMeta(sid, key, value);
                await db.GetConnection().InsertAsync(newItem);
            }
            else
            { 
                // update
                meta.Value = value;
                // The row comes from the lookup, so it carries its stored Id into the update.
                await meta.Save();
            }
        }

        public async Task<int> Save()
        {
            var db = new DBHelper();
            return await db.update(this);
        }
    }
}
