/*
 * Android screen for viewing and editing up to ten stored line numbers, each with its own text
 * field and button. On create it loads the saved entries through RegisteredNum.getLineNumbers and
 * copies them into numbersArray. It then fills the fields in order and wires one click handler and
 * one text-change handler per slot. The text-change handlers enable a slot's button only while its
 * field differs from the stored value. A click asks for confirmation through UDH.confirmDsc, then
 * setNumber passes the trimmed text to SmsService, updates the in-memory entry and saves it.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Content;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace SecurityAlarm
{
    [Activity(Label = "LineNumberActivity")]
    public class LineNumberActivity : Activity
    {
        /// <summary>
        /// Loaded copy of the stored entries, where index 0 to 9 belongs to field and button 1 to
        /// 10. The text-change handlers read it to decide whether a button is enabled, and
        /// setNumber writes the new value into it.
        /// </summary>
        RegisteredNum[] numbersArray;

        /// <summary>
        /// Because this is async void, OnCreate returns to Android at the first await. Everything
        /// after loading the list, including attaching every handler, runs only once the list has
        /// arrived.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.linenumber_layout);
            // The title and caption text come from LangHelper by key, not from the layout.
            this.Title = LangHelper.getLang(PConst.lng_linenumber);
            TextView textview = FindViewById<TextView>(Resource.Id.linenumberCaption);
            textview.Text = LangHelper.getLang(PConst.lng_linenumbercaption);
            EditText text1 = FindViewById<EditText>(Resource.Id.number1), text2 = FindViewById<EditText>(Resource.Id.number2), text3 = FindViewById<EditText>(Resource.Id.number3), text4 = FindViewById<EditText>(Resource.Id.number4),
                text5 = FindViewById<EditText>(Resource.Id.number5), text6 = FindViewById<EditText>(Resource.Id.number6), text7 = FindViewById<EditText>(Resource.Id.number7), text8 = FindViewById<EditText>(Resource.Id.number8),
                 text9 = FindViewById<EditText>(Resource.Id.number9), text10 = FindViewById<EditText>(Resource.Id.number10);
            Button btn1 = FindViewById<Button>(Resource.Id.number1Btn), btn2 = FindViewById<Button>(Resource.Id.number2Btn), btn3 = FindViewById<Button>(Resource.Id.number3Btn), btn4 = FindViewById<Button>(Resource.Id.number4Btn), btn5 = FindViewById<Button>(Resource.Id.number5Btn),
                btn6 = FindViewById<Button>(Resource.Id.number6Btn), btn7 = FindViewById<Button>(Resource.Id.number7Btn), btn8 = FindViewById<Button>(Resource.Id.number8Btn), btn9 = FindViewById<Button>(Resource.Id.number9Btn), btn10 = FindViewById<Button>(Resource.Id.number10Btn);
            // Both arrays list slots in the same order, so index i pairs field i+1 with button
            // i+1; the fill loop below depends on that pairing.
            Button[] buttons = new Button[] { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10 };
            EditText[] edittexts = new EditText[] { text1, text2, text3, text4, text5, text6, text7, text8, text9, text10 };

            RegisteredNum obj = new RegisteredNum();
            List<RegisteredNum> list = await obj.getLineNumbers();
            // The fill loop indexes the ten-element arrays by list position and the handlers read
            // indexes 0 through 9. This assumes the loaded list has exactly one entry per field.
            numbersArray = list.ToArray();

            for (int i = 0; i < list.Count; i++)
            {
                RegisteredNum num = list[i];
                // No TextChanged handler is attached yet, so filling the field here does not
                // re-enable the button that the next line disables.
                edittexts[i].Text = num.number;
                buttons[i].Enabled = false;

                // An empty stored number shows the "set" label and any other value shows "update".
                // The label is chosen only here and is not refreshed after a later save.
                if (num.number.Equals(string.Empty))
                {
                    buttons[i].Text = LangHelper.getLang(PConst.lng_setBtn);
                }
                else
                {
                    buttons[i].Text = LangHelper.getLang(PConst.lng_updateBtn);
                }
            }

            // Every click handler follows this shape: the slot number, as text, goes into the
            // confirmation description and, as an int, into setNumber. For example, button 3 shows
            // the description for "3" and saves text3 trimmed under id 3. If the user declines,
            // focus moves back to the button and nothing is stored.
            btn1.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "1"));
                if (result)
                    await setNumber(1, text1.Text.Trim());
                else
                    btn1.RequestFocus();
            };
            btn2.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "2"));
                if (result)
                    await setNumber(2, text2.Text.Trim());
                else
                    btn2.RequestFocus();
            };
            btn3.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "3"));
                if (result)
                    await setNumber(3, text3.Text.Trim());
                else
                    btn3.RequestFocus();
            };
            btn4.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "4"));
                if (result)
                    await setNumber(4, text4.Text.Trim());
                else
                    btn4.RequestFocus();
            };
            btn5.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "5"));
                if (result)
                    await setNumber(5, text5.Text.Trim());
                else
                    btn5.RequestFocus();
            };
            btn6.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "6"));
                if (result)
                    await setNumber(6, text6.Text.Trim());
                else
                    btn6.RequestFocus();
            };
            btn7.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "7"));
                if (result)
                    await setNumber(7, text7.Text.Trim());
                else
                    btn7.RequestFocus();
            };
            btn8.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "8"));
                if (result)
                    await setNumber(8, text8.Text.Trim());
                else
                    btn8.RequestFocus();
            };
            btn9.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "9"));
                if (result)
                    await setNumber(9, text9.Text.Trim());
                else
                    btn9.RequestFocus();
            };
            btn10.Click += async (o, e) =>
            {
                bool result = await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "10"));
                if (result)
                    await setNumber(10, text10.Text.Trim());
                else
                    btn10.RequestFocus();
            };

            // Every text-change handler compares the raw, untrimmed field text with the stored
            // number. For example, with "123" stored, typing "1234" enables the button and
            // deleting back to "123" disables it again.
            text1.TextChanged += (o, e) =>
            {
                if (text1.Text.Equals(this.numbersArray[0].number))
                    btn1.Enabled = false;
                else
                    btn1.Enabled = true;
            };
            text2.TextChanged += (o, e) =>
            {
                if (text2.Text.Equals(this.numbersArray[1].number))
                    btn2.Enabled = false;
                else
                    btn2.Enabled = true;
            };
            text3.TextChanged += (o, e) =>
            {
                if (text3.Text.Equals(this.numbersArray[2].number))
                    btn3.Enabled = false;
                else
                    btn3.Enabled = true;
            };
            text4.TextChanged += (o, e) =>
            {
                if (text4.Text.Equals(this.numbersArray[3].number))
                    btn4.Enabled = false;
                else
                    btn4.Enabled = true;
            };
            text5.TextChanged += (o, e) =>
            {
                if (text5.Text.Equals(this.numbersArray[4].number))
                    btn5.Enabled = false;
                else
                    btn5.Enabled = true;
            };
            text6.TextChanged += (o, e) =>
            {
                if (text6.Text.Equals(this.numbersArray[5].number))
                    btn6.Enabled = false;
                else
                    btn6.Enabled = true;
            };
            text7.TextChanged += (o, e) =>
            {
                if (text7.Text.Equals(this.numbersArray[6].number))
                    btn7.Enabled = false;
                else
                    btn7.Enabled = true;
            };
            text8.TextChanged += (o, e) =>
            {
                if (text8.Text.Equals(this.numbersArray[7].number))
                    btn8.Enabled = false;
                else
                    btn8.Enabled = true;
            };
            text9.TextChanged += (o, e) =>
            {
                if (text9.Text.Equals(this.numbersArray[8].number))
                    btn9.Enabled = false;
                else
                    btn9.Enabled = true;
            };
            text10.TextChanged += (o, e) =>
            {
                if (text10.Text.Equals(this.numbersArray[9].number))
                    btn10.Enabled = false;
                else
                    btn10.Enabled = true;
            };
        }

        /// <summary>
        /// The id is 1-based, matching the button number, so the array entry is id - 1. The value
        /// is first handed to SmsService under a key built from PConst.lineLB and id, then written
        /// into numbersArray, then persisted with save. Updating the array means later text-change
        /// comparisons use the new value.
        /// </summary>
        async Task setNumber(int id, string number)
        {
            SmsService.SetNumber(PConst.lineLB + id, number);
            this.numbersArray[id - 1].number = number;
            // The save is awaited, so a click handler finishes only after the entry has been
            // persisted.
            await this.numbersArray[id - 1].save();
        }

        /// <summary>
        /// Handles action bar item selection and passes any item it does not handle to the base
        /// implementation.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The Home (up) item closes this screen and reports the event as handled.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
            }
            return base.OnMenuItemSelected(featureId, item);
        }
    }
}
