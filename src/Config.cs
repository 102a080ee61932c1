/*
 * Maps one named string setting to a row of the configs table; the empty constructor lets the ORM
 * build rows when reading.
 */
using SQLite;
namespace SecurityAlarm
{
    [Table("configs")]
    public class Config
    {
        public Config()
        {
        }

        public Config(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        public string key { get; set; }
        public string value { get; set; }
    }
}
