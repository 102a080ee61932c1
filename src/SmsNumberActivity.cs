/*
 * Shows ten editable SMS number slots, each paired with a button that stores that slot's number.
 * OnCreate loads the stored entries with RegisteredNum.getSmsNumbers and fills the fields, then
 * attaches the handlers. A TextChanged handler enables a slot's button only while its field
 * differs from the stored value in numbersArray. A Click handler asks for confirmation and then
 * calls setNumber, which passes the number to SmsService, updates the shared numbersArray entry
 * and saves it. The handlers are attached only after the load finishes, so numbersArray is filled
 * before any handler can read it, and filling the fields raises no TextChanged events.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using System;
using System.Linq;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SecurityAlarm
{
    [Activity(Label = "SmsNumberActivity")]
    public class SmsNumberActivity : Activity
    {
        /// <summary>
        /// Stored entries indexed by slot number minus one (slot 1 is index 0); read by the
        /// TextChanged handlers and written by setNumber, so after a save later edits are compared
        /// with the newly stored value.
        /// </summary>
        private RegisteredNum[] numbersArray;
        public SmsNumberActivity()
        {
        }

        /// <summary>
        /// Declared async void, so the await on the number load hands control back to Android while
        /// the fields are still empty; the rest of this method runs when the load completes.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


            SetContentView(Resource.Layout.SmsNumberLayout);
            this.Title = LangHelper.getLang(PConst.lng_smsnumber);



            TextView textCaption = FindViewById<TextView>(Resource.Id.textView_smsnumber_caption);
            textCaption.Text = LangHelper.getLang(PConst.lng_smsnumbercaption);

            // Initialised here because the confirmation dialogs opened through UDH.confirmDsc in
            // the click handlers depend on it.
            Acr.UserDialogs.UserDialogs.Init(this);

            var text1 = FindViewById<EditText>(Resource.Id.edittext_number1);
            var text2 = FindViewById<EditText>(Resource.Id.edittext_number2);
            var text3 = FindViewById<EditText>(Resource.Id.edittext_number3);
            var text4 = FindViewById<EditText>(Resource.Id.edittext_number4);
            var text5 = FindViewById<EditText>(Resource.Id.edittext_number5);
            var text6 = FindViewById<EditText>(Resource.Id.edittext_number6);
            var text7 = FindViewById<EditText>(Resource.Id.edittext_number7);
            var text8 = FindViewById<EditText>(Resource.Id.edittext_number8);
            var text9 = FindViewById<EditText>(Resource.Id.edittext_number9);
            var text10 = FindViewById<EditText>(Resource.Id.edittext_number10);

            var btn1 = FindViewById<Button>(Resource.Id.button_id1);
            var btn2 = FindViewById<Button>(Resource.Id.button_id2);
            var btn3 = FindViewById<Button>(Resource.Id.button_id3);
            var btn4 = FindViewById<Button>(Resource.Id.button_id4);
            var btn5 = FindViewById<Button>(Resource.Id.button_id5);
            var btn6 = FindViewById<Button>(Resource.Id.button_id6);
            var btn7 = FindViewById<Button>(Resource.Id.button_id7);
            var btn8 = FindViewById<Button>(Resource.Id.button_id8);
            var btn9 = FindViewById<Button>(Resource.Id.button_id9);
            var btn10 = FindViewById<Button>(Resource.Id.button_id10);

            // The two arrays pair button i with field i, so the load loop can set a slot's field
            // and button with one index.
            Button[] buttons = {btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10 };
            EditText[] numbers = { text1, text2, text3, text4, text5, text6, text7, text8, text9, text10 };

            RegisteredNum registeredNum = new RegisteredNum();
            List<RegisteredNum> list = await registeredNum.getSmsNumbers();
            // Kept as an array so the handlers index stored entries directly by slot.
            numbersArray = list.ToArray();
            // Walks the loaded entries in order, filling one slot per entry, starting at slot 1.
            for (int i = 0; i < list.Count; i++)
            {
                var num = list[i];
                numbers[i].Text = num.number;
                
                // Starts disabled because the field now equals the stored value, which is the
                // state TextChanged also treats as unchanged.
                buttons[i].Enabled = false;
                // The caption tells an empty slot from a filled one: a stored "" gets the set
                // label, any other stored number gets the update label.
                if (num.number.Equals(string.Empty)) {
                    buttons[i].Text = LangHelper.getLang(PConst.lng_setBtn);
                }
                else 
                {
                    buttons[i].Text = LangHelper.getLang(PConst.lng_updateBtn);
                }
            }

            // The confirmation text is built with the slot number as a string, here "1". On
            // confirm the field text is trimmed before saving, so " 123" is stored as "123"; the
            // field still reads " 123", which differs from the stored value, so the button stays
            // enabled. On cancel focus returns to the button and nothing is saved.
            btn1.Click += async (a, c) => {
                if(await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "1"))) {
                    await setNumber(1, text1.Text.Trim());
                }
                else {
                    btn1.RequestFocus();
                }
            };
            // Same flow as slot 1, using field 2 and slot number 2.
            btn2.Click += async (a, c) => {
                if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "2"))) {
                    await setNumber(2, text2.Text.Trim());
                }
                else {
                    btn2.RequestFocus();
                }
            };
            btn3.Click += async (a, c) => {
                if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "3"))) {
                    await setNumber(3, text3.Text.Trim());
                }
                else {
                    btn3.RequestFocus();
                }
            };
            btn4.Click += async (a, c) => {
                if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "4"))) {
                    await setNumber(4, text4.Text.Trim());
                }
                else {
                    btn4.RequestFocus();
                }
            };
            btn5.Click += async (a, c) => {
                if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "5"))) {
                    await setNumber(5, text5.Text.Trim());
                }
                else {
                    btn5.RequestFocus();
                }
            };
            btn6.Click += async (a, c) => {
                if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "6"))) {
                    await setNumber(6, text6.Text.Trim());
                }
                else {
                    btn6.RequestFocus();
                }
            };
            btn7.Click += async (a, c) => {
                if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "7"))) {
                    await setNumber(7, text7.Text.Trim());
                }
                else {
                    btn7.RequestFocus();
                }
            };
            btn8.Click += async (a, c) => {
                if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "8"))) {
                    await setNumber(8, text8.Text.Trim());
                }
                else {
                    btn8.RequestFocus();
                }
            };
            btn9.Click += async (a, c) => {
                if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "9"))) {
                    await setNumber(9, text9.Text.Trim());
                }
                else {
                    btn9.RequestFocus();
                }
            };
            // The last slot passes "10" into the text and 10 to setNumber, which maps it to index
            // 9.
            btn10.Click += async (a, c) => {
                if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "10"))) {
                    await setNumber(10, text10.Text.Trim());
                }
                else {
                    btn10.RequestFocus();
                }
            };

            // Compares the raw, untrimmed field text with the stored number using exact,
            // case-sensitive string equality. For example, if "555" is stored, typing "5551"
            // enables the button, and deleting back to "555" disables it again. This runs on every
            // edit, so the button state always follows the current text.
            text1.TextChanged += (a, c) => {
                if (text1.Text.Equals(numbersArray[0].number))
                {
                    btn1.Enabled = false;
                }
                else
                {
                    btn1.Enabled = true;
                }
            };
            // Same rule for slot 2, checked against index 1; each of the following handlers uses
            // its slot number minus one.
            text2.TextChanged += (a, c) => {
                if (text2.Text.Equals(numbersArray[1].number))
                {
                    btn2.Enabled = false;
                }
                else
                {
                    btn2.Enabled = true;
                }
            };
            text3.TextChanged += (a, c) => {
                if (text3.Text.Equals(numbersArray[2].number))
                {
                    btn3.Enabled = false;
                }
                else
                {
                    btn3.Enabled = true;
                }
            };
            text4.TextChanged += (a, c) => {
                if (text4.Text.Equals(numbersArray[3].number))
                {
                    btn4.Enabled = false;
                }
                else
                {
                    btn4.Enabled = true;
                }
            };
            text5.TextChanged += (a, c) => {
                if (text5.Text.Equals(numbersArray[4].number))
                {
                    btn5.Enabled = false;
                }
                else
                {
                    btn5.Enabled = true;
                }
            };
            text6.TextChanged += (a, c) => {
                if (text6.Text.Equals(numbersArray[5].number))
                {
                    btn6.Enabled = false;
                }
                else
                {
                    btn6.Enabled = true;
                }
            };
            text7.TextChanged += (a, c) => {
                if (text7.Text.Equals(numbersArray[6].number))
                {
                    btn7.Enabled = false;
                }
                else
                {
                    btn7.Enabled = true;
                }
            };
            text8.TextChanged += (a, c) => {
                if (text8.Text.Equals(numbersArray[7].number))
                {
                    btn8.Enabled = false;
                }
                else
                {
                    btn8.Enabled = true;
                }
            };
            text9.TextChanged += (a, c) => {
                if (text9.Text.Equals(numbersArray[8].number))
                {
                    btn9.Enabled = false;
                }
                else
                {
                    btn9.Enabled = true;
                }
            };
            // The last slot is checked against index 9, the highest index the slots use.
            text10.TextChanged += (a, c) => {
                if (text10.Text.Equals(numbersArray[9].number))
                {
                    btn10.Enabled = false;
                }
                else
                {
                    btn10.Enabled = true;
                }
            };

        }

        /// <summary>
        /// id is the 1-based slot number. The steps run in this order: the number goes to
        /// SmsService first, then to the in-memory entry, and then that entry is persisted.
        /// SmsService.SetNumber is called without await, and the Task this method returns completes
        /// only when save() does.
        /// </summary>
        private async Task setNumber(int id, string number) {
            SmsService.SetNumber(id, number);
            // Updating the shared entry before saving means that the next TextChanged comparison
            // for this slot uses the new value even while the save is still running.
            numbersArray[id - 1].number = number;
            // Persists the same entry object that was just changed, so the stored copy and
            // numbersArray hold the same number.
            await numbersArray[id - 1].save();
        }
    }
}
