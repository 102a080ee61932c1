/*
 * Exercises the app's rules through the shared test harness: input validators, how a unit's SMS
 * reply is matched to the queued request and turned into a notification, what happens to the queue
 * when a unit is deleted, the rows kept for each unit, and session settings. The reply tests put a
 * request on the queue as if it had been sent. They then deliver the reply through the fake phone
 * and read back the notifications, toast, stored values and queue. Every test but the session one
 * starts from SetUp, which gives a unit whose notifications name it Home and whose code is 1234.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace SecurityAlarm.Tests
{
    /// <summary>The rules the jobs rest on: checks, reply handling, the queue, storage and settings.</summary>
    public class RuleTests : AppTest
    {
        /// <summary>
        /// Surrounding spaces are ignored, but the number must be exactly 11 digits and begin with
        /// 09. A letter, a 10- or 12-digit number, or a 08 start all fail.
        /// </summary>
        [Theory]
        [InlineData("09123456789", true)]
        [InlineData(" 09123456789 ", true)]
        [InlineData("9123456789", false)]
        [InlineData("0912345678a", false)]
        [InlineData("091234567890", false)]
        [InlineData("08123456789", false)]
        public void Mobile_numbers_are_11_digits_starting_09(string tel, bool valid) => Assert.Equal(valid, new Validator().IsValidMobile(tel));

        [Fact]
        public void Length_digit_and_character_set_checks()
        {
            // Both bounds of isBetween are inclusive, so 4 and 8 characters pass and 3 and 9 fail.
            var v = new Validator();
            Assert.True(v.isBetween("abcd", 4, 8) && v.isBetween("abcdefgh", 4, 8));
            Assert.False(v.isBetween("abc", 4, 8) || v.isBetween("abcdefghi", 4, 8));
            // A leading zero still counts as a number, so stored codes and PINs may start with 0.
            Assert.True(v.isNum("0123"));
            Assert.False(v.isNum("12a4"));
            // isMatch ignores surrounding spaces, while isMatchLength does not accept " 123" as
            // three long.
            Assert.True(v.isMatch(" 1234", "1234 "));
            Assert.False(v.isMatchLength(" 123", 3));
            // The limit sits between 62 and 63 characters: 63 plain letters exceed PConst.AsciiMax
            // and 62 do not.
            Assert.True(v.isMoreThan(new string('a', 63), PConst.AsciiMax));
            Assert.False(v.isMoreThan(new string('a', 62), PConst.AsciiMax));
            // Accented Latin letters do not count as Unicode here, but one Arabic-script letter
            // does.
            Assert.False(v.ContainsUnicodeCharacter("é à"));
            Assert.True(v.ContainsUnicodeCharacter("aآ"));
        }

        /// <summary>
        /// Each case is a request, with the command, the PIN 1234 and any argument, plus the reply
        /// the unit sends. Balance and recharge replies vary with the SIM's number prefix. The
        /// amount is taken from the digits before Rial, and a recharge reply with no amount reports
        /// 0.
        /// </summary>
        [Theory]
        [InlineData("09123456789", "*1234", "Your balance is 5000 Rial", "SIM balance of unit Home: 5000 Rial")]
        [InlineData("09351234567", "*1234", "Account balance inquiry: \"Etebar: 7000 Rial.", "SIM balance of unit Home: 7000 Rial")]
        [InlineData("09201234567", "*1234", "Account balance inquiry: \"Etebar:8000 Rial", "SIM balance of unit Home: 8000 Rial")]
        [InlineData("09123456789", "#12345555", "Results recharge:\n+CUSD: 0,\"Recharge successful", "The SIM card of unit Home was recharged: 0 Rial")]
        [InlineData("09351234567", "#12345555", "Results recharge:\n+CUSD: 0,\"Sharj anjam shod! Etebar: 25000 Rial", "The SIM card of unit Home was recharged: 25000 Rial")]
        [InlineData("09201234567", "#12345555", "Results recharge:\n+CUSD: 1, \"You recharged 20000 Rials successfully", "The SIM card of unit Home was recharged: 20000 Rial")]
        [InlineData("09201234567", "#12345555", "Results recharge:\n+CUSD: 1, \"You recharged 200000 Rials successfully. با تشکر", "The SIM card of unit Home was recharged: 200000 Rial")]
        [InlineData("09123456789", "AC1234Out on", "OK>> Out on", "Unit Home saved the new message text: Out on")]
        [InlineData("09123456789", "AC1234Out on", "!!ERORR!!", "The unit could not change the message text.")]
        [InlineData("09123456789", "B1234", "OUT 1: OFF, OUT 2: ON,OUT 3: ON,OUT 4: OFF", "Unit Home outputs: 1 Off, 2 On, 3 On, 4 Off")]
        [InlineData("09123456789", "E12342109121111111", "Phone Number 21 Saved:09121111111", "Unit Home saved the number 09121111111.")]
        [InlineData("09123456789", "51234", "دزدگير فعال", "Unit Home is armed.")]
        [InlineData("09123456789", "61234", "دزدگير غيرفعال", "Unit Home is disarmed.")]
        [InlineData("09123456789", "71234", "Active Phone Control", "The phone control setting of unit Home was changed.")]
        [InlineData("09123456789", "11234", "SET OUT ON", "Unit Home: output set. State: On")]
        [InlineData("09123456789", "21234", "RESET OUT ON", "Unit Home: output reset. State: On")]
        [InlineData("09123456789", "3L1234", "SET OUT ON", "Unit Home: permanent output set. State: On")]
        [InlineData("09123456789", "4L1234", "RESET OUT OFF", "Unit Home: permanent output reset. State: Off")]
        [InlineData("09123456789", "012345678", "OK >>> New Password:5678", "The code of unit Home was changed.")]
        [InlineData("09123456789", "F1234", "Stop Alarm >> Device Is Arm Again", "The alarm of unit Home was stopped and the unit is armed again.")]
        public async Task A_reply_to_the_request_in_flight_notifies_and_removes_it(string tel, string request, string reply, string notification)
        {
            // Gives unit Home the case's number, so the reply below comes from the unit the
            // request was queued for.
            SetUp(tel);
            // Queues the request under the current unit's id, standing in for a request that was
            // sent and now awaits its reply.
            await new SMSQueue(request, new SessionManager().GetCurrentSID()).insert();
            Phone.ReceiveSms(tel, reply);
            Assert.Equal(notification, Phone.Notifications.Last().Text);
            Assert.Equal(notification, LastToast.Text);
            // The matched request leaves the queue, so the next one can go out.
            Assert.Empty(await Queue());
        }

        /// <summary>
        /// These reports arrive with nothing queued and still raise a notification. Only the
        /// power-cut text leaves out the unit's name.
        /// </summary>
        [Theory]
        [InlineData("برق قطع شد", "The mains power of the unit is cut.")]
        [InlineData("برق وصل شد", "The mains power of unit Home is back.")]
        [InlineData("خط تلفن قطع", "The phone line of unit Home is cut.")]
        public void Unit_reports_notify_without_a_request(string text, string notification)
        {
            SetUp();
            Phone.ReceiveSms(Tel, text);
            Assert.Equal(notification, Phone.Notifications.Last().Text);
        }

        [Fact]
        public async Task Replies_store_what_they_carry_and_a_reply_that_fits_no_pattern_keeps_the_request()
        {
            SetUp("09351234567");
            var sid = new SessionManager().GetCurrentSID();
            await new SMSQueue("#12345555", sid).insert();
            Phone.ReceiveSms("09351234567", "Results recharge:\n+CUSD: 0,\"Sharj anjam shod! Etebar: 25000 Rial");
            // Only the digits of the amount are stored, under PConst.Balance: 25000, not "25000
            // Rial".
            Assert.Equal("25000", (await new SystemMeta().GetSystemMeta(PConst.Balance)).Value);

            await new SMSQueue("AC1234Out on", sid).insert();
            Phone.ReceiveSms("09351234567", "OK>> Out on");
            // The text the unit confirmed replaces the stored SmsText named AC.
            Assert.Equal("Out on", (await SmsText.getAll()).Single(t => t.name == "AC").text);

            var notifications = Phone.Notifications.Count;
            await new SMSQueue("51234", sid).insert();
            // A reply that fits no pattern for the request in flight raises no notification, and
            // the request stays at the head of the queue.
            Phone.ReceiveSms("09351234567", "something else");
            Assert.Equal(notifications, Phone.Notifications.Count);
            Assert.Equal("51234", Assert.Single(await Queue()).request);
        }

        [Fact]
        public async Task A_request_queued_for_a_deleted_unit_is_dropped_when_its_turn_comes()
        {
            SetUp();
            var office = new ConnectedSystem("Office", "09351112233", "4321");
            await office.Save();
            // Opening the arm control and answering yes sends 51234 to Home, so Home's request is
            // in flight ahead of the Office one.
            Open("controlBtn", "cpArm");
            Phone.Answer(true);
            await new SMSQueue("64321", office.id).insert();
            await office.Delete();
            // Home's reply finishes its request. The Office request is next, but its unit is gone,
            // so it is removed unsent rather than left waiting.
            Phone.ReceiveSms(Tel, "دزدگير فعال");
            Assert.Empty(await Queue());
            // The outbox holds only Home's arm command, which shows 64321 was never sent.
            Assert.Equal(new[] { "51234" }, Phone.Outbox.Select(s => s.Text));
        }

        [Fact]
        public async Task Saving_a_unit_adds_its_slots_and_texts_and_deleting_removes_only_its_own()
        {
            SetUp();
            // The name is given with spaces around it to show Save trims it.
            var office = new ConnectedSystem(" Office ", "09351112233", "4321");
            Assert.True(await office.Save());
            Assert.Equal("Office", office.name);
            var db = new DBHelper().GetConnection();
            // Each unit gets its own 30 number slots, numbered 1 to 30.
            Assert.Equal(Enumerable.Range(1, 30), (await db.Table<RegisteredNum>().Where(n => n.sid == office.id).ToListAsync()).Select(n => n.row));
            Assert.Equal(14, await db.Table<SmsText>().Where(t => t.sid == office.id).CountAsync());

            // Delete returns one row removed and also clears the unit's slots and texts.
            Assert.Equal(1, await office.Delete());
            Assert.Null(await ConnectedSystem.Get(office.id));
            Assert.Equal(0, await db.Table<RegisteredNum>().Where(n => n.sid == office.id).CountAsync());
            Assert.Equal(0, await db.Table<SmsText>().Where(t => t.sid == office.id).CountAsync());
            // The 30 slots and 14 texts left over belong to Home, so nothing outside the deleted
            // unit was touched.
            Assert.Equal(30, await db.Table<RegisteredNum>().CountAsync());
            Assert.Equal(14, await db.Table<SmsText>().CountAsync());
        }

        [Fact]
        public void Session_state_is_kept_in_the_database_from_before_its_tables_exist()
        {
            // Pointing HOME at a fresh folder that has a Documents subfolder makes the session
            // start from an empty database before any table exists.
            Directory.CreateDirectory(Path.Combine(Data, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Data);
            var session = new SessionManager();
            // A new store reports not initialised and an empty password instead of failing.
            Assert.False(session.isInitialized());
            Assert.Equal("", session.getPassword());
            session.setLang(PConst.Fa);
            session.toggleLang();
            // Reading through a new SessionManager shows each value comes from the database, not
            // from the instance that set it; toggling from Fa gives En.
            Assert.Equal(PConst.En, new SessionManager().getLang());
            session.setPassword("abcd");
            Assert.True(new SessionManager().isPasswordSecured());
            session.disablePassword();
            Assert.False(session.isPasswordSecured());
            // Disabling the password also clears it back to empty.
            Assert.Equal("", session.getPassword());
            session.setCurrentSystem(new ConnectedSystem("Home", Tel, "4321") { id = 7 });
            session.setCurrentSystem(new ConnectedSystem("Home", Tel, "1234") { id = 8 });
            // The second setCurrentSystem call replaces both the id and the PIN of the first.
            Assert.Equal((8, "1234"), (new SessionManager().GetCurrentSID(), new SessionManager().GetCurrentSPin()));
            session.setInitialized();
            Assert.True(new SessionManager().isInitialized());
        }
    }
}
