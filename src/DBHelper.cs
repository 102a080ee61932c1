/*
 * Keeps one asynchronous SQLite connection per instance and routes table setup and row writes
 * through it. The connection opens a file in the documents folder named by PConst.dbname. Setup
 * must finish before other calls can find their tables: it creates the six tables, then seeds two
 * config flags with "0". insertUpdateData and update log SQLite errors and return 0, while delete
 * lets them reach the caller.
 */
using System;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;

namespace SecurityAlarm
{
    public class DBHelper
    {
        public DBHelper()
        {
            connection = Connect();
        }

        private SQLiteAsyncConnection connection { get; }

        public SQLiteAsyncConnection GetConnection()
        {
            return connection;
        }

        private SQLiteAsyncConnection Connect()
        {
			string folder = System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.MyDocuments);
            string pathDb = System.IO.Path.Combine(folder, PConst.dbname);
            // false stores DateTime values as text rather than ticks.
            return new SQLiteAsyncConnection(pathDb, false);
        }

        /// <summary>
        /// Returns void, so callers cannot await it; the tables may not exist yet when it returns.
        /// </summary>
        public async void Setup()
        {
            await CreateTables();
            await SeedTables();
        }

        private async Task CreateTables()
        {
            await connection.CreateTablesAsync(types: new Type[] { typeof(Config), typeof(ConnectedSystem), typeof(RegisteredNum), typeof(SmsText), typeof(SMSQueue), typeof(SystemMeta) });
        }

        private async Task SeedTables()
        {
            var configs = new Config[]
            {
                new Config (PConst.isInitialized,"0"),
                new Config (PConst.isPasswordSecured,"0"),
            };
            await connection.InsertAllAsync(configs);
        }

        public async Task<int> insertUpdateData<T>(T data)
        {
            int insResult;
            try
            {
                insResult = await connection.InsertAsync(data);
                // If no row was inserted, the same object is written as an update instead.
                if (insResult == 0)
                {
                    insResult = await connection.UpdateAsync(data);
                }
                return insResult;
            }
            catch (SQLiteException ex)
            {
                Console.WriteLine(ex.Message);
                return 0;
            }

        }

        public async Task<int> update<T>(T data)
        {
            try
            {
                return await connection.UpdateAsync(data);
            }
            catch (SQLiteException ex)
            {
                Console.WriteLine(ex.Message);
                return 0;
            }
        }

        public async Task<int> delete<T>(T obj)
        {
            return await connection.DeleteAsync(obj);
        }
    }
}
