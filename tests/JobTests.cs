/*
 * Drives the app end to end through the base test's simulated phone, as a person would use it.
 * Each test launches or sets up the app, taps views by their layout ids, fills fields and answers
 * dialogs. It then checks which activity is on top, and the toasts, notifications, sent SMS and
 * stored database rows. Most asserts compare exact user-visible strings and unit command codes, so
 * changing wording or the SMS command format breaks them. PConst.MsgTimeOut is static and shared
 * by every test, so a test that lowers it must restore it in finally.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Widget;
using Xunit;

namespace SecurityAlarm.Tests
{
    /// <summary>One test a job, each driven from the launcher as a person uses the app.</summary>
    public class JobTests : AppTest
    {
        [Fact]
        public void Launch_sets_fonts_and_routes_first_to_language_then_to_home()
        {
            // A first launch must land on the language screen with English stored, the bundled
            // sans font set as both default and sans-serif typeface, and the incoming SMS service
            // already started.
            Launch();
            Assert.Equal(typeof(SetupSetLanguageActivity), Screen);
            Assert.Equal("sans.ttf", Typeface.Default.Asset);
            Assert.Equal("sans.ttf", Typeface.SansSerif.Asset);
            Assert.Contains(typeof(IncomingMsgService), Phone.Services);
            Assert.Equal(PConst.En, new SessionManager().getLang());

            // Register and the skip tap take the first run past setup and the password, so after a
            // stop a fresh launch must open home directly and find the SMS service running again.
            Register();
            Phone.Tap("skip");
            Phone.Stop();
            Launch();
            Assert.Equal(typeof(HomeActivity), Screen);
            Assert.Contains(typeof(IncomingMsgService), Phone.Services);
        }

        [Fact]
        public void First_language_choice_saves_it_and_opens_first_setup()
        {
            Launch();
            // The Persian choice must apply before the next screen is built: the confirmation
            // toast and the first setup title are both already in Persian.
            Phone.Tap("setup_select_fa");
            Assert.Equal(PConst.Fa, new SessionManager().getLang());
            Assert.Equal("زبان تغییر کرد.", LastToast.Text);
            Assert.Equal(typeof(FirstSetup), Screen);
            Assert.Equal("راه‌اندازی اولیه", Phone.Title);
        }

        [Fact]
        public async Task First_setup_checks_each_field_in_order_then_stores_the_unit()
        {
            Launch();
            Phone.Tap("setup_select_en");
            // With every field blank, the name is the field reported first.
            Phone.Tap("btnConFirstSetUp");
            Assert.Equal("Please enter a name for the unit.", Error("txtFirstsetupName"));
            // 0912345678 has only 10 digits, so the name error clears and the number fails the 11
            // digits starting with 09 rule.
            Fill(("txtFirstsetupName", "Home"), ("txtFirstsetupTelephone", "0912345678"));
            Phone.Tap("btnConFirstSetUp");
            Assert.Null(Error("txtFirstsetupName"));
            Assert.Equal("The mobile number must be 11 digits and start with 09.", Error("txtFirstsetupTelephone"));
            // Tel passes, so the next rule reached is the 4-digit unit code, which 123 breaks.
            Fill(("txtFirstsetupTelephone", Tel), ("txtFirstsetupCode", "123"));
            Phone.Tap("btnConFirstSetUp");
            Assert.Equal("The unit code must be 4 digits.", Error("txtFirstsetupCode"));
            // Typed into the code field, 12a345 keeps only its digits, 12345, and a 4-character
            // length filter cuts that to 1234. The field therefore needs both the number input
            // type and that filter.
            Fill(("txtFirstsetupCode", "12a345"));
            Assert.Equal("1234", Text("txtFirstsetupCode"));
            Phone.Tap("btnConFirstSetUp");

            // Saving opens the password screen and stores exactly one unit. That unit gets 30
            // number slots, there are 14 message texts, and it becomes the current unit of an
            // initialized session.
            Assert.Equal(typeof(setUpPasswordActivity), Screen);
            var unit = Assert.Single(await Units());
            Assert.Equal(("Home", Tel, "1234"), (unit.name, unit.tel, unit.pass));
            var db = new DBHelper().GetConnection();
            Assert.Equal(30, await db.Table<RegisteredNum>().Where(n => n.sid == unit.id).CountAsync());
            Assert.Equal(14, (await SmsText.getAll()).Count);
            var session = new SessionManager();
            Assert.True(session.isInitialized());
            Assert.Equal(unit.id, session.GetCurrentSID());
        }

        [Fact]
        public void Password_at_first_run_is_set_or_skipped_and_back_does_nothing()
        {
            Launch();
            Register();
            // Back does nothing on the first-run password screen, so this step ends only by saving
            // or skipping.
            Phone.Back();
            Assert.Equal(typeof(setUpPasswordActivity), Screen);
            // abc has 3 characters, below the 4 to 8 range; length is checked on the first field
            // before the two fields are compared.
            Fill(("txtoldpas", "abc"), ("txtnewpas2", "abc"));
            Phone.Tap("ppassave");
            Assert.Equal("The password must be 4 to 8 characters.", Error("txtoldpas"));
            // abcd and abce both have a valid length but differ, so the error moves to the
            // confirmation field.
            Fill(("txtoldpas", "abcd"), ("txtnewpas2", "abce"));
            Phone.Tap("ppassave");
            Assert.Equal("The passwords do not match.", Error("txtnewpas2"));
            Fill(("txtnewpas2", "abcd"));
            Phone.Tap("ppassave");
            // Saving leads to the password prompt, not home, so the new password must be entered
            // once before home opens.
            Assert.Equal("abcd", new SessionManager().getPassword());
            Assert.Equal(typeof(Authorization), Screen);
            Phone.Type("authLayoutPass", "abcd");
            Phone.Tap("authLayoutDoAuth");
            Assert.Equal(typeof(HomeActivity), Screen);

            Phone.Stop();
            // A second SetUp, with Data ending in -skipped, must open home directly with password
            // protection off.
            Data += "-skipped";
            SetUp();
            Assert.Equal(typeof(HomeActivity), Screen);
            Assert.False(new SessionManager().isPasswordSecured());
        }

        [Fact]
        public void Password_prompt_refuses_empty_and_wrong_input_and_opens_home()
        {
            SetUp();
            new SessionManager().setPassword("secret");
            Phone.Stop();
            Launch();
            Assert.Equal(typeof(Authorization), Screen);
            // An empty submit is refused with a toast of type Error.
            Phone.Tap("authLayoutDoAuth");
            Assert.Equal(("Error", "Please enter the password."), (LastToast.Type, LastToast.Text));
            Phone.Type("authLayoutPass", "wrong");
            // Submitting from the password field's keyboard must check the password just as the
            // button does.
            Phone.Submit("authLayoutPass");
            Assert.Equal("The password is wrong.", LastToast.Text);
            Phone.Type("authLayoutPass", "secret");
            Phone.Submit("authLayoutPass");
            Assert.Equal(typeof(HomeActivity), Screen);
        }

        [Fact]
        public void Home_opens_its_screens_and_exit_closes()
        {
            SetUp();
            // The exit image has the en prefix of the English session.
            Assert.Equal("enexit", Phone.Find<ImageButton>("exitBtn").Drawable.Name);
            Phone.Tap("controlBtn");
            Assert.Equal(typeof(ControlActivity), Screen);
            // Control is left with Up, while settings and about are left with Back; each must
            // return to home.
            Phone.Up();
            Phone.Tap("settingBtn");
            Assert.Equal(typeof(SettingsActivity), Screen);
            Phone.Back();
            Phone.Tap("aboutusBtn");
            Assert.Equal(typeof(aboutusActivity), Screen);
            Phone.Back();
            // Exit must close the whole app, leaving no activity on top.
            Phone.Tap("exitBtn");
            Assert.Null(Phone.Top);
        }

        [Fact]
        public async Task Control_panel_queues_each_command_and_the_spinner_picks_the_unit()
        {
            SetUp();
            Assert.True(await new ConnectedSystem("Office", "09351112233", "4321").Save());
            Phone.Tap("controlBtn");
            // Each of the 13 panel commands asks for a confirmation, and answering yes queues its
            // request.
            var buttons = new[] { "cpArm", "cpdisarm", "cpoutputstat", "cplincon", "cpparm1", "cpout1", "cpparm2", "cpout2", "cpparm3", "cpout3", "cpparm4", "cpout4", "cpRearm" };
            foreach (var id in buttons)
            {
                Phone.Tap(id);
                Assert.Equal("Your request has been sent to the unit.", Assert.Single(Phone.Dialogs).Message);
                Phone.Answer(true);
            }
            // With one toast per command, the toast 12 places from the end belongs to the second
            // command, disarm.
            Assert.Equal("Disarm request sent to Home.", Phone.Toasts[Phone.Toasts.Count - 12].Text);
            // Each request is a command code followed by the unit pin 1234, in tap order. For
            // example, cpArm gives 51234, cpparm1 gives 1L1234 and cpout1 gives 11234.
            Assert.Equal(new[] { "51234", "61234", "B1234", "71234", "1L1234", "11234", "2L1234", "21234", "3L1234", "31234", "4L1234", "41234", "F1234" },
                (await Queue()).Select(q => q.request));
            // Only the first request goes out at once; the others wait in the queue until a reply
            // or a timeout.
            Assert.Equal((Tel, "51234"), Assert.Single(Phone.Outbox));

            // Choosing the second spinner row makes Office current, so the next arm request
            // carries its pin, 54321, and its id.
            Phone.Select("acSelectedSystem", 1);
            var office = (await Units())[1];
            Assert.Equal(office.id, new SessionManager().GetCurrentSID());
            Phone.Tap("cpArm");
            Assert.Equal(("54321", office.id), ((await Queue()).Last().request, (await Queue()).Last().sysid));
        }

        [Fact]
        public async Task Outgoing_queue_sends_the_next_request_after_a_reply()
        {
            SetUp();
            Open("controlBtn", "cpArm");
            Phone.Answer(true);
            Phone.Tap("cpdisarm");
            Phone.Answer(true);
            // The disarm request stays queued while the arm request waits for its reply.
            Assert.Single(Phone.Outbox);
            // The reply comes from the +98 form of the unit number, with its leading 0 dropped, so
            // the two forms must match the same unit. The armed text then notifies, sends the
            // queued 61234, and leaves one row with flag set.
            Phone.ReceiveSms("+98" + Tel.Substring(1), "دزدگير فعال");
            Assert.Equal("Unit Home is armed.", Phone.Notifications.Last().Text);
            Assert.Equal(new[] { "51234", "61234" }, Phone.Outbox.Select(s => s.Text));
            Assert.True(Assert.Single(await Queue()).flag);
        }

        [Fact]
        public void Outgoing_queue_sends_the_next_request_when_the_one_in_flight_times_out()
        {
            SetUp();
            Open("controlBtn", "cpArm");
            Phone.Answer(true);
            Phone.Tap("cpdisarm");
            Phone.Answer(true);
            // MsgTimeOut is set to 0 so the request in flight expires at once, and restored in
            // finally so later tests keep the normal timeout.
            var timeout = PConst.MsgTimeOut;
            PConst.MsgTimeOut = 0;
            try
            {
                // The timeout send happens off the test thread, so the test polls for up to 30
                // seconds instead of checking once.
                Assert.True(Phone.WaitFor(() => Phone.Outbox.Count >= 2, TimeSpan.FromSeconds(30)));
            }
            finally
            {
                PConst.MsgTimeOut = timeout;
            }
            Assert.Equal(new[] { "51234", "61234" }, Phone.Outbox.Take(2).Select(s => s.Text));
        }

        [Fact]
        public async Task Incoming_sms_from_a_unit_notifies_and_others_are_ignored()
        {
            SetUp();
            var before = Phone.Notifications.Count;
            // An alarm text from a number that matches no stored unit must add no notification.
            Phone.ReceiveSms("09350000000", "\u200Cآژیر");
            Assert.Equal(before, Phone.Notifications.Count);
            Phone.ReceiveSms(Tel, "\u200Cآژیر");
            Assert.Equal("The alarm of unit Home went off!", Phone.Notifications.Last().Text);
            Assert.Equal("The alarm of unit Home went off!", LastToast.Text);

            Open("controlBtn", "cpoutputstat");
            Phone.Answer(true);
            // The status reply is read as four On/Off outputs, and because it answers the queued
            // request the queue ends up empty.
            Phone.ReceiveSms(Tel, "OUT 1: ON, OUT 2: OFF,OUT 3: OFF,OUT 4: ON");
            Assert.Equal("Unit Home outputs: 1 On, 2 Off, 3 Off, 4 On", Phone.Notifications.Last().Text);
            Assert.Empty(await Queue());
        }

        [Fact]
        public async Task Sim_charge_asks_the_balance_recharges_and_shows_the_last_balance()
        {
            SetUp();
            Open("settingBtn", "Charge");
            // The last-balance line shows a placeholder until a balance reply has arrived for the
            // current unit.
            Assert.Equal("No balance received yet", Text("ChargeLastCharge"));
            Phone.Tap("ChargeBalanceB");
            Assert.Equal("Ask the unit for its SIM card balance?", Assert.Single(Phone.Dialogs).Message);
            Phone.Answer(true);
            // The balance request is * followed by the pin: *1234.
            Assert.Equal("*1234", Phone.Outbox.Last().Text);
            Phone.ReceiveSms(Tel, "Your balance is 52000 Rial");
            Assert.Equal("SIM balance of unit Home: 52000 Rial", Phone.Notifications.Last().Text);
            Phone.Tap("ChargeChargeB");
            // The typed code is trimmed, so " 5555 " gives # + pin 1234 + 5555 = #12345555.
            Phone.Answer(true, " 5555 ");
            Assert.Equal("#12345555", Phone.Outbox.Last().Text);
            Phone.Back();
            Phone.Tap("Charge");
            // Reopening the screen shows the balance taken from the earlier reply, 52000 Rial.
            Assert.Equal("52000 Rial", Text("ChargeLastCharge"));

            await new ConnectedSystem("Office", "09351112233", "4321").Save();
            Phone.Back();
            Phone.Tap("Charge");
            // Choosing Office shows its own, still empty, balance and also makes Office the
            // current unit.
            Phone.Select("ChargeConnectedSystems", 1);
            Assert.Equal("No balance received yet", Text("ChargeLastCharge"));
            Assert.Equal((await Units())[1].id, new SessionManager().GetCurrentSID());

            // With the current id set to 99, which matches no unit, reopening falls back to the
            // first unit and stores it as current.
            new SessionManager().setCurrentSystem(new ConnectedSystem { id = 99 });
            Phone.Back();
            Phone.Tap("Charge");
            Assert.Equal((await Units())[0].id, new SessionManager().GetCurrentSID());
        }

        [Fact]
        public async Task Units_list_marks_the_current_one_activates_deletes_and_opens_add_and_edit()
        {
            SetUp();
            Open("settingBtn", "ConSysBtn");
            // While only one unit exists, its row has no delete button, so the last unit cannot be
            // removed.
            Assert.DoesNotContain(Phone.Screen(), v => v.Id == "connectedsystemsListView[0].deleteItemBtn");
            await new ConnectedSystem("Office", "09351112233", "4321").Save();
            Phone.Menu("toolbarsettingsAdd");
            Assert.Equal(typeof(ConnectSystem), Screen);
            Phone.Up();
            var rows = Phone.Screen().Select(v => v.Id).ToList();
            // The current unit's row has no activate button; only the other units get one.
            Assert.DoesNotContain("connectedsystemsListView[0].activeItemBtn", rows);
            Assert.Contains("connectedsystemsListView[1].activeItemBtn", rows);

            Phone.TapRow("connectedsystemsListView", 1);
            Assert.Equal("Office", Text("cg_nameEdit"));
            Phone.Back();
            // Activation asks for a confirmation first, then makes Office current and confirms
            // with a toast.
            Phone.TapInRow("connectedsystemsListView", 1, "activeItemBtn");
            Phone.Answer(true);
            var office = (await Units())[1];
            Assert.Equal(office.id, new SessionManager().GetCurrentSID());
            Assert.Equal("The active unit was changed.", LastToast.Text);

            // Deleting the current unit makes the remaining unit current and refreshes the list to
            // one row.
            Phone.TapInRow("connectedsystemsListView", 1, "deleteItemBtn");
            Assert.Equal("Delete this unit and all its data?", Phone.Dialogs.Single().Message);
            Phone.Answer(true);
            var home = Assert.Single(await Units());
            Assert.Equal(home.id, new SessionManager().GetCurrentSID());
            Assert.Equal("The unit was deleted.", LastToast.Text);
            Assert.Equal(1, Phone.Find<ListView>("connectedsystemsListView").Adapter.Count);

            // Range(2, 18) adds Unit 2 to Unit 19, 18 units, so with Home there are 19. Adding
            // Unit 20 makes 20, and one more add must be refused, so 20 is the limit.
            await new DBHelper().GetConnection().InsertAllAsync(Enumerable.Range(2, 18).Select(n => new ConnectedSystem("Unit " + n, "0912000000" + n % 10, "1234")));
            Phone.Up();
            Phone.Tap("ConSysBtn");
            Phone.Menu("toolbarsettingsAdd");
            Assert.Equal(typeof(ConnectSystem), Screen);
            Fill(("nameAlarmTxt", "Unit 20"), ("telAlarmTxt", "09351112233"), ("pinAlarmTxt", "4321"));
            Phone.Tap("regestButton");
            Phone.Menu("toolbarsettingsAdd");
            // The refusal arrives asynchronously, so the toast is polled for, and the list stays
            // on top.
            Assert.True(Phone.WaitFor(() => LastToast.Text == "You have reached the maximum number of units.", TimeSpan.FromSeconds(10)));
            Assert.Equal(typeof(ConnectedSystemsActivity), Screen);
        }

        [Fact]
        public async Task Add_unit_checks_the_fields_and_stores_the_unit_with_its_slots()
        {
            SetUp();
            Open("settingBtn", "ConSysBtn");
            Phone.Menu("toolbarsettingsAdd");
            // 9351112233 lacks the leading 0, so with 10 digits it fails the 11 digits starting
            // with 09 rule.
            Fill(("nameAlarmTxt", "Office"), ("telAlarmTxt", "9351112233"), ("pinAlarmTxt", "4321"));
            Phone.Tap("regestButton");
            Assert.Equal("The mobile number must be 11 digits and start with 09.", Error("telAlarmTxt"));
            // An empty pin gets its own message here, checked after the number.
            Fill(("telAlarmTxt", "09351112233"), ("pinAlarmTxt", ""));
            Phone.Tap("regestButton");
            Assert.Equal("Please enter the unit code.", Error("pinAlarmTxt"));
            Fill(("pinAlarmTxt", "4321"));
            Phone.Tap("regestButton");

            Assert.Equal(typeof(ConnectedSystemsActivity), Screen);
            Assert.Equal(2, Phone.Find<ListView>("connectedsystemsListView").Adapter.Count);
            var office = (await Units())[1];
            Assert.Equal(("Office", "09351112233", "4321"), (office.name, office.tel, office.pass));
            // A unit added from this screen gets 10 line-number slots.
            Assert.Equal(10, (await new RegisteredNum().getLineNumbers(office.id)).Count);
        }

        [Fact]
        public async Task Edit_unit_checks_the_fields_and_updates_the_unit()
        {
            SetUp();
            Open("settingBtn", "ConSysBtn");
            Phone.TapRow("connectedsystemsListView", 0);
            Assert.Equal((Tel, "1234"), (Text("cg_telEdit"), Text("cg_pincodeEdit")));
            // A single space counts as no name, so the name is trimmed before the check.
            Fill(("cg_nameEdit", " "));
            Phone.Tap("btnSave");
            Assert.Equal("Please enter a name for the unit.", Error("cg_nameEdit"));
            Fill(("cg_nameEdit", "Villa"), ("cg_pincodeEdit", "9876"));
            Phone.Tap("btnSave");
            Assert.Equal(typeof(ConnectedSystemsActivity), Screen);
            // Back on the list, the row's name view already shows the new name.
            Assert.Equal("Villa", Text("name"));
            Assert.Equal(("Villa", "9876"), ((await Units())[0].name, (await Units())[0].pass));
        }

        [Fact]
        public async Task Unit_pin_change_checks_old_new_and_confirmation_then_queues_it()
        {
            SetUp();
            Open("settingBtn", "ChangeCSPass");
            // Try fills old, new and confirmation, then presses save. Each case below breaks one
            // rule, so the next error shows where the screen checks it.
            void Try(string old, string pin, string confirm) { Fill(("cspassOldpin", old), ("cspassNewPin", pin), ("cspassConPin", confirm)); Phone.Tap("cspassSaveBtn"); }
            Try("", "5678", "5678");
            Assert.Equal("Please enter the code.", Error("cspassOldpin"));
            Try("12a4", "5678", "5678");
            Assert.Equal("The code must contain only digits.", Error("cspassOldpin"));
            Try("1234", "567", "567");
            Assert.Equal("The code must be 4 digits.", Error("cspassNewPin"));
            Try("1234", "5678", "5679");
            Assert.Equal("The new code and its confirmation do not match.", Error("cspassConPin"));
            // 4321 is well-formed but is not the unit's code, 1234.
            Try("4321", "5678", "5678");
            Assert.Equal("The current code is wrong.", Error("cspassOldpin"));
            Try("1234", "1234", "1234");
            Assert.Equal("The new code must differ from the current code.", Error("cspassNewPin"));
            Try("1234", "5678", "5678");
            Assert.Equal(typeof(SettingsActivity), Screen);
            // The change request is 0 + old pin 1234 + new pin 5678 = 012345678.
            Assert.Equal("012345678", Phone.Outbox.Last().Text);

            // The stored pin changes only when the unit confirms; the new code is read from the
            // reply, and the queue then empties.
            Phone.ReceiveSms(Tel, "OK >>> New Password:5678");
            Assert.Equal("5678", (await Units())[0].pass);
            Assert.Equal("The code of unit Home was changed.", Phone.Notifications.Last().Text);
            Assert.Empty(await Queue());
        }

        [Fact]
        public async Task Register_numbers_queues_each_slot_after_a_confirm_on_every_tab()
        {
            SetUp();
            Open("settingBtn", "Registernumber");
            Assert.Equal(new[] { "gsmnumbers", "linenumbers", "smsnumbers" }, Phone.Tabs.Select(t => t.Tag));
            // The set button is disabled while its number field is empty.
            Assert.False(Phone.Find<Button>("n_set_num2").Enabled);
            Phone.Type("num2", "09121111111");
            Phone.Tap("n_set_num2");
            Assert.Equal("Register or update number 2 on the unit?", Phone.Dialogs.Single().Message);
            Phone.Answer(true);
            // The request is E + pin 1234 + 22 for GSM number 2 + the number: E1234 22
            // 09121111111.
            Assert.Equal("E12342209121111111", Phone.Outbox.Last().Text);

            Phone.Tab("linenumbers");
            Phone.Type("number10", "02122222222");
            Phone.Tap("number10Btn");
            Phone.Answer(true);
            Phone.Tab("smsnumbers");
            Phone.Type("edittext_number1", "09123333333");
            Phone.Tap("button_id1");
            // A declined confirmation queues nothing; only the second tap, answered yes, queues
            // SMS number 1 with the code 01.
            Phone.Answer(false);
            Phone.Tap("button_id1");
            Phone.Answer(true);
            Assert.Equal(new[] { "E12342209121111111", "E12342002122222222", "E12340109123333333" }, (await Queue()).Select(q => q.request));
            // Index 1 of the GSM numbers holds number 2, so the slots are stored in order from
            // number 1.
            Assert.Equal("09121111111", (await new RegisteredNum().getGSMNumbers())[1].number);
            Assert.Equal("09123333333", (await new RegisteredNum().getSmsNumbers())[0].number);

            await new ConnectedSystem("Office", "09351112233", "4321").Save();
            Phone.Back();
            Phone.Tap("Registernumber");
            // Switching unit on this screen reloads every tab, so Office's line number 10 shows
            // empty.
            Phone.Select("registerNumbersSystems", 1);
            Phone.Tab("linenumbers");
            Assert.Equal("", Text("number10"));
            Assert.Equal((await Units())[1].id, new SessionManager().GetCurrentSID());
        }

        [Fact]
        public async Task Sms_texts_show_the_stored_texts_and_queue_each_checked_text()
        {
            SetUp();
            Open("settingBtn", "SMSTxt");
            // The fields start with the stored default texts.
            Assert.Equal("دزدگير فعال", Text("txt1"));
            Assert.Equal("خط تلفن قطع", Text("txt14"));
            Phone.Type("txt2", " ");
            Phone.Tap("btnSetS2");
            Assert.Equal("Please enter the message text.", Error("txt2"));
            // 63 Latin characters are one over the limit of 62.
            Phone.Type("txt2", new string('a', 63));
            Phone.Tap("btnSetS2");
            Assert.Equal("Text too long: at most 62 Latin characters or 16 Persian characters.", Error("txt2"));
            // This Persian text has 18 characters, spaces included, so it breaks the 16-character
            // limit for Persian.
            Phone.Type("txt2", "دزدگیر غیر فعال شد");
            Phone.Tap("btnSetS2");
            Assert.Equal("Text too long: at most 62 Latin characters or 16 Persian characters.", Error("txt2"));
            Phone.Type("txt2", new string('a', 62));
            Phone.Tap("btnSetS2");
            Assert.Null(Error("txt2"));
            Phone.Type("txt14", "line cut");
            Phone.Tap("btnSetS14");
            Assert.Equal("The message text was updated.", LastToast.Text);
            // Each request is A + the text's letter (B for text 2, N for text 14) + pin 1234 + the
            // text.
            Assert.Equal(new[] { "AB1234" + new string('a', 62), "AN1234line cut" }, (await Queue()).Select(q => q.request));

            // The OK>> reply confirms the text in flight and stores it under AB. The queue then
            // sends the next request, AN1234line cut.
            Phone.ReceiveSms(Tel, "OK>> " + new string('a', 62));
            Assert.Equal(new string('a', 62), (await SmsText.getAll()).Single(t => t.name == "AB").text);
            Assert.Equal("Home: message text updated", Phone.Notifications.Last().Ticker);
            Assert.Equal("AN1234line cut", Phone.Outbox.Last().Text);
        }

        [Fact]
        public void App_password_is_turned_on_changed_and_off()
        {
            SetUp();
            Open("settingBtn", "ChangePPass");
            Assert.Equal("Enable", Text("ppasson"));
            Phone.Tap("ppasson");
            Phone.Back();
            // Turning protection on and leaving without a password is refused: a toast explains
            // why and the screen stays.
            Assert.Equal("The password is not set yet. Save it or turn protection off.", LastToast.Text);
            Assert.Equal(typeof(PasswordActivity), Screen);
            Phone.Up();
            // Up leaves without saving, so protection is still off.
            Assert.False(new SessionManager().isPasswordSecured());

            Phone.Tap("ChangePPass");
            Phone.Tap("ppasson");
            Fill(("txtoldpas", "pass1"), ("txtnewpas2", "pass1"));
            Phone.Tap("ppassave");
            Assert.Equal(typeof(SettingsActivity), Screen);
            Assert.Equal("pass1", new SessionManager().getPassword());

            Phone.Tap("ChangePPass");
            // Once a password is set, the toggle reads Disable and the save button reads Update.
            Assert.Equal(("Disable", "Update"), (Text("ppasson"), Text("ppassave")));
            Fill(("txtoldpas", "pass2"), ("txtnewpas2", "pass2"));
            Phone.Tap("ppassave");
            Assert.Equal("pass2", new SessionManager().getPassword());

            Phone.Tap("ChangePPass");
            Phone.Tap("ppasson");
            Assert.Equal("Turn off password protection?", Phone.Dialogs.Single().Message);
            Phone.Answer(true);
            Assert.False(new SessionManager().isPasswordSecured());
            // Turning protection off also clears the stored password to an empty string.
            Assert.Equal("", new SessionManager().getPassword());
        }

        [Fact]
        public void Language_switch_offers_the_other_language_and_closes()
        {
            SetUp();
            Open("settingBtn", "SetLang");
            // With English current, btnflagFr is disabled and btnFlagFa offers Persian.
            Assert.False(Phone.Find<ImageButton>("btnflagFr").Enabled);
            Phone.Tap("btnFlagFa");
            Assert.Equal(PConst.Fa, new SessionManager().getLang());
            Assert.Equal("زبان تغییر کرد.", LastToast.Text);
            Assert.Equal(typeof(SettingsActivity), Screen);
            // Images follow the language prefix: after the switch, the settings language button
            // shows falang.
            Assert.Equal("falang", Phone.Find<ImageButton>("SetLang").Drawable.Name);
            Phone.Tap("SetLang");
            Assert.False(Phone.Find<ImageButton>("btnFlagFa").Enabled);
        }

        [Fact]
        public void Settings_open_each_screen_with_images_in_the_language()
        {
            SetUp();
            Phone.Tap("settingBtn");
            // The settings images have the en prefix of the English session.
            Assert.Equal("enconnnectedsystems", Phone.Find<ImageButton>("ConSysBtn").Drawable.Name);
            var screens = new (string, Type)[]
            {
                ("ConSysBtn", typeof(ConnectedSystemsActivity)), ("SetLang", typeof(SetLanguageActivity)), ("SMSTxt", typeof(SetSMSTextActivity)),
                ("Charge", typeof(ChargeActivity)), ("Registernumber", typeof(RegisterNumbers)), ("ChangePPass", typeof(PasswordActivity)),
                ("ChangeCSPass", typeof(ConnectedSystemChangePasswordActivity)),
            };
            // Every button must open its own screen, and Up must return to settings each time.
            foreach (var (button, screen) in screens)
            {
                Phone.Tap(button);
                Assert.Equal(screen, Screen);
                Phone.Up();
                Assert.Equal(typeof(SettingsActivity), Screen);
            }
        }

        [Fact]
        public void About_shows_the_text_and_opens_the_browser_and_the_mail_app()
        {
            SetUp();
            Phone.Tap("aboutusBtn");
            Assert.Equal("About us", Phone.Title);
            Assert.StartsWith("This app is an SMS remote control", Text("aboutLBL"));
            Assert.Equal(("www.vendor.example", "info@vendor.example"), (Text("websiteLBL"), Text("emailLBL")));
            Phone.Tap("websiteLBL");
            Phone.Tap("emailLBL");
            Assert.Equal(("android.intent.action.VIEW", "http://www.vendor.example"), (Phone.Opened[0].Action, Phone.Opened[0].Data.ToString()));
            Assert.Equal(("android.intent.action.SEND", "message/rfc822"), (Phone.Opened[1].Action, Phone.Opened[1].Type));
            Assert.Contains("info@vendor.example", Phone.Opened[1].ToString());
        }

        [Fact]
        public void Systempassword_shows_its_layout()
        {
            SetUp();
            // Systempassword is started directly by name; its layout gives the screen no views to
            // list.
            Phone.Start("Systempassword");
            Assert.Equal(typeof(Systempassword), Screen);
            Assert.Equal("Systempassword", Phone.Title);
            Assert.Empty(Phone.Screen());
        }
    }
}
