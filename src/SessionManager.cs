using SQLite;

namespace SecurityAlarm
{
    /// <summary>
    /// The app's settings as key/value rows of the "configs" table (see Config), read and written at
    /// once through DBHelper's connection. Flags are "0" and "1".
    /// </summary>
    public class SessionManager
    {
        public SessionManager()
        {
        }

        public bool isInitialized()
        {
            return get(PConst.isInitialized) == "1";
        }

        public void setInitialized()
        {
            set(PConst.isInitialized, "1");
        }

        public bool isPasswordSecured()
        {
            return get(PConst.isPasswordSecured) == "1";
        }

        public string getPassword()
        {
            return get(PConst.authPassword) ?? string.Empty;
        }

        /// <summary>
        /// Stores the password and turns protection on.
        /// </summary>
        public void setPassword(string password)
        {
            set(PConst.authPassword, password);
            set(PConst.isPasswordSecured, "1");
        }

        public void disablePassword()
        {
            set(PConst.isPasswordSecured, "0");
            set(PConst.authPassword, string.Empty);
        }

        public string getLang()
        {
            return get(PConst.Lang) ?? PConst.En;
        }

        public void setLang(string lang)
        {
            set(PConst.Lang, lang);
        }

        public void toggleLang()
        {
            setLang(getLang() == PConst.Fa ? PConst.En : PConst.Fa);
        }

        /// <summary>
        /// 0 when no unit has been made current.
        /// </summary>
        public int GetCurrentSID()
        {
            int sid;
            int.TryParse(get(PConst.currentSystem), out sid);
            return sid;
        }

        public string GetCurrentSPin()
        {
            return get(PConst.currentSystemPin);
        }

        public void setCurrentSystem(ConnectedSystem system)
        {
            set(PConst.currentSystem, system.id.ToString());
            set(PConst.currentSystemNumber, system.tel);
            set(PConst.currentSystemPin, system.pass);
            set(PConst.currentSystemName, system.name);
        }

        private static SQLiteConnectionWithLock connection()
        {
            return new DBHelper().GetConnection().GetConnection();
        }

        /// <summary>
        /// null when the key is not stored, or before the first launch has made the table.
        /// </summary>
        private static string get(string key)
        {
            var conn = connection();
            using (conn.Lock())
            {
                try
                {
                    return conn.ExecuteScalar<string>("select value from configs where key = ?", key);
                }
                catch (SQLiteException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Config has no primary key, so the rows with this key are changed, and one is inserted
        /// when there is none. The table is made here when DBHelper.Setup has not made it yet.
        /// </summary>
        private static void set(string key, string value)
        {
            var conn = connection();
            using (conn.Lock())
            {
                conn.CreateTable<Config>();
                if (conn.Execute("update configs set value = ? where key = ?", value, key) == 0)
                    conn.Insert(new Config(key, value));
            }
        }
    }
}
