/*
 * Shows up to ten stored GSM numbers in editable fields, and lets the user change and save each
 * one after a confirmation. OnCreate loads the numbers, fills the ten field and button pairs by
 * position, and then attaches the handlers. numbersArray is the state the handlers share: each
 * TextChanged handler compares its field against its entry, and setNumber writes the new value
 * back into that entry. Because the handlers read numbersArray by fixed index, they must not run
 * before the load finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Locations;

namespace SecurityAlarm
{
  [Activity(Label = "GsmNumberActivity")]
  public class GsmNumberActivity : Activity
  {
    /// <summary>
    /// Holds the loaded numbers in display order, so entry i belongs to field i+1 and button i+1.
    /// Every button click and text change reads or updates this array.
    /// </summary>
    RegisteredNum[] numbersArray;
    protected async override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      SetContentView(Resource.Layout.GSMNumberCard);

      var caption = FindViewById<TextView>(Resource.Id.gsmnumCaption);
      caption.Text = LangHelper.getLang(PConst.lng_gsmnumbercaption);

      var text1 = FindViewById<EditText>(Resource.Id.num1);
      var text2 = FindViewById<EditText>(Resource.Id.num2);
      var text3 = FindViewById<EditText>(Resource.Id.num3);
      var text4 = FindViewById<EditText>(Resource.Id.num4);
      var text5 = FindViewById<EditText>(Resource.Id.num5);
      var text6 = FindViewById<EditText>(Resource.Id.num6);
      var text7 = FindViewById<EditText>(Resource.Id.num7);
      var text8 = FindViewById<EditText>(Resource.Id.num8);
      var text9 = FindViewById<EditText>(Resource.Id.num9);
      var text10 = FindViewById<EditText>(Resource.Id.num10);

      var btn1 = FindViewById<Button>(Resource.Id.n_set_num1);
      var btn2 = FindViewById<Button>(Resource.Id.n_set_num2);
      var btn3 = FindViewById<Button>(Resource.Id.n_set_num3);
      var btn4 = FindViewById<Button>(Resource.Id.n_set_num4);
      var btn5 = FindViewById<Button>(Resource.Id.n_set_num5);
      var btn6 = FindViewById<Button>(Resource.Id.n_set_num6);
      var btn7 = FindViewById<Button>(Resource.Id.n_set_num7);
      var btn8 = FindViewById<Button>(Resource.Id.n_set_num8);
      var btn9 = FindViewById<Button>(Resource.Id.n_set_num9);
      var btn10 = FindViewById<Button>(Resource.Id.n_set_num10);

      // Grouping the views into arrays lets the loop below address field and button i+1 by index
      // i.
      var btnArr = new Button[] { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10 };
      var txtArr = new EditText[] { text1, text2, text3, text4, text5, text6, text7, text8, text9, text10 };
      RegisteredNum nums = new RegisteredNum();

      // OnCreate is async void, so Android treats the activity as created while this load is still
      // pending. The fields stay empty until the load completes.
      List<RegisteredNum> numbers = await nums.getGSMNumbers();
      numbersArray = numbers.ToArray();

      // Fills the slots by position. The list can hold at most ten entries, since txtArr and
      // btnArr have ten slots. Slots beyond the list's length keep their layout defaults.
      for (int i = 0; i < numbers.Count; i++)
      {
        var num = numbers[i];
        txtArr[i].Text = num.number;
        // Each button starts disabled because its field now equals the stored value. The
        // text-change handlers are attached only after this loop, so setting Text here does not
        // re-enable any button.
        btnArr[i].Enabled = false;
        // An empty stored number labels the button as "set", and any other value labels it as
        // "update". For example, an empty entry at slot 3 shows the set label on button 3.
        if (num.number.Equals(String.Empty))
        {
          btnArr[i].Text = LangHelper.getLang(PConst.lng_setBtn);
        }
        else {
          btnArr[i].Text = LangHelper.getLang(PConst.lng_updateBtn);
        }
      }

      // Each button follows the same pattern. It asks for confirmation, with a description that
      // names the 1-based slot. On yes, it saves the trimmed field text to that slot. On no, it
      // moves focus back to the button.
      btn1.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "1"))) { await setNumber(1, text1.Text.Trim()); } else { btn1.RequestFocus(); } };
      btn2.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "2"))) { await setNumber(2, text2.Text.Trim()); } else { btn2.RequestFocus(); } };
      btn3.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "3"))) { await setNumber(3, text3.Text.Trim()); } else { btn3.RequestFocus();} };
      btn4.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "4"))) { await setNumber(4, text4.Text.Trim()); } else { btn4.RequestFocus();} };
      btn5.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "5"))) { await setNumber(5, text5.Text.Trim()); } else { btn5.RequestFocus();} };
      btn6.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "6"))) { await setNumber(6, text6.Text.Trim()); } else { btn6.RequestFocus();} };
      btn7.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "7"))) { await setNumber(7, text7.Text.Trim()); } else { btn7.RequestFocus();} };
      btn8.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "8"))) { await setNumber(8, text8.Text.Trim()); } else { btn8.RequestFocus();} };
      btn9.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "9"))) { await setNumber(9, text9.Text.Trim()); } else { btn9.RequestFocus();} };
      btn10.Click += async (a, c) => { if (await UDH.confirmDsc(PConst.lng_sure, LangHelper.getLang(PConst.lng_numberUpdateDsc, "10"))) { await setNumber(10, text10.Text.Trim()); } else { btn10.RequestFocus();} };

      // Each field enables its button only while its text differs from the stored number at the
      // matching index, here index 0 for slot 1. Typing the original value back disables the
      // button again. The comparison uses the untrimmed text, so adding trailing spaces enables
      // the button.
      text1.TextChanged += (a, c) => {
        if (text1.Text.Equals(this.numbersArray[0].number))
        {
          btn1.Enabled = false;
        }
        else {
          btn1.Enabled = true;
        }
      };

      text2.TextChanged += (a, c) => {
        if (text2.Text.Equals(this.numbersArray[1].number))
        {
          btn2.Enabled = false;
        }
        else
        {
          btn2.Enabled = true;
        }
      };

      text3.TextChanged += (a, c) =>
      {
        if (text3.Text.Equals(this.numbersArray[2].number))
        {
          btn3.Enabled = false;
        }
        else
        {
          btn3.Enabled = true;
        }
      };

      text4.TextChanged += (a, c) =>
      {
        if (text4.Text.Equals(this.numbersArray[3].number))
        {
          btn4.Enabled = false;
        }
        else
        {
          btn4.Enabled = true;
        }
      };

      text5.TextChanged += (a, c) =>
      {
        if (text5.Text.Equals(this.numbersArray[4].number))
        {
          btn5.Enabled = false;
        }
        else
        {
          btn5.Enabled = true;
        }
      };

      text6.TextChanged += (a, c) =>
      {
        if (text6.Text.Equals(this.numbersArray[5].number))
        {
          btn6.Enabled = false;
        }
        else
        {
          btn6.Enabled = true;
        }
      };

      text7.TextChanged += (a, c) =>
      {
        if (text7.Text.Equals(this.numbersArray[6].number))
        {
          btn7.Enabled = false;
        }
        else
        {
          btn7.Enabled = true;
        }
      };

      text8.TextChanged += (a, c) =>
      {
        if (text8.Text.Equals(this.numbersArray[7].number))
        {
          btn8.Enabled = false;
        }
        else
        {
          btn8.Enabled = true;
        }
      };

      text9.TextChanged += (a, c) =>
      {
        if (text9.Text.Equals(this.numbersArray[8].number))
        {
          btn9.Enabled = false;
        }
        else
        {
          btn9.Enabled = true;
        }
      };

      text10.TextChanged += (a, c) =>
      {
        if (text10.Text.Equals(this.numbersArray[9].number))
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
    /// id is the 1-based slot number from the button handlers. For example, id 3 sends the value
    /// with PConst.gsmLB + 3, updates numbersArray[2] and saves that entry. The in-memory entry is
    /// updated before the await, so later text comparisons already use the new value.
    /// </summary>
    private async Task setNumber(int id, String number) {
      SmsService.SetNumber(PConst.gsmLB + id, number);
      this.numbersArray[id-1].number = number;
      await this.numbersArray[id-1].save();
    }
  }
}
