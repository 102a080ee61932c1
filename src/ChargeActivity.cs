/*
 * Screen for one alarm system's balance and recharge: it loads the connected systems into a
 * spinner, keeps the session's current system in step with the spinner, and shows the stored
 * balance for that system. The two buttons ask the user first, then hand a command to SmsService,
 * which queues it for the current system. All visible text is looked up through LangHelper by key.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Acr.UserDialogs;
using System.Threading.Tasks;

namespace SecurityAlarm
{
    [Activity(Label = "ChargeActivity")]
    public class ChargeActivity : Activity
    {
        /// <summary>
        /// Loaded once in OnCreate; null means loading failed, and the activity closes before the
        /// spinner is set up.
        /// </summary>
        private List<ConnectedSystem> Systems;
        private TextView LastCharge;
        /// <summary>
        /// Set until the spinner's first selection event has been handled; that event aligns the
        /// spinner with the stored system instead of changing the current system.
        /// </summary>
        private Boolean FirstTime=true;
  
  

        protected async override void OnCreate ( Bundle savedInstanceState )
        {
            base.OnCreate ( savedInstanceState );

            // This will show the Arrow on Left for navigation back to Home Screen
            SetContentView(Resource.Layout.ChargeLayout);
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            Title = LangHelper.getLang(PConst.lng_charge);

            Acr.UserDialogs.UserDialogs.Init(this);

            var BalanceB = FindViewById<ImageButton>(Resource.Id.ChargeBalanceB);
            var ChargeB = FindViewById<ImageButton>(Resource.Id.ChargeChargeB);

            var ConnectedSystems = FindViewById<Spinner>(Resource.Id.ChargeConnectedSystems);
            var ConnectedSystemsLbl = FindViewById<TextView>(Resource.Id.ChargeConnectedSystemsLbl);
            var LastChargeLbl = FindViewById<TextView>(Resource.Id.ChargeLastChargeLbl);
            LastCharge = FindViewById<TextView>(Resource.Id.ChargeLastCharge);

            ConnectedSystemsLbl.Text = LangHelper.getLang(PConst.lng_activeCS);
            LastChargeLbl.Text = LangHelper.getLang(PConst.lng_lastCharge);

            BalanceB.SetImageDrawable(LangHelper.getImg(this,"balance"));
            ChargeB.SetImageDrawable(LangHelper.getImg(this,"charge"));


            /*Handle Events*/
            BalanceB.Click += async (a, c) => {
                // Only a Yes here queues the balance request; cancel does nothing.
                Boolean confirmation=await UDH.confirm(PConst.lng_sure,PConst.lng_getBalance,PConst.lng_yes);

                if(confirmation)
                    SmsService.GetBalance();

            };

            ChargeB.Click += async ( a, c ) => {
                // Opens a numeric keyboard; the code is trimmed before it is appended after the
                // PIN, and nothing is sent when the dialog is cancelled.
                var result = await UDH.prompt(PConst.lng_chargecode,PConst.lng_chargecodedsc,Acr.UserDialogs.InputType.Number);            

                if(result.Ok)
                    SmsService.Recharge(result.Text.Trim());
            };

            // Both button handlers are attached before this await, so they are already wired while
            // the list loads.
            Systems = await ConnectedSystem.StaticGetAll();

            if(Systems == null)
            {
                Finish();
                
                return;
            }

            // The adapter wraps Systems directly, so a spinner position is also an index into
            // Systems, and each item is shown by its ToString text.
            ConnectedSystems.Adapter = new ArrayAdapter(this,Android.Resource.Layout.SimpleSpinnerItem,this.Systems);
            ConnectedSystems.Prompt = LangHelper.getLang(PConst.lng_SelectSystem);

            ConnectedSystems.ItemSelected += async(sender,e) => {
                SessionManager sm=new SessionManager();

                if(Systems==null)
                    return;

                // Example: the stored id matches the third system, so pos is 2 and the spinner
                // moves there; the balance is not reloaded in this branch.
                if(FirstTime)
                {
                    // If the stored id is not in the list, the first system, which the spinner
                    // shows, becomes current.
                    int pos=Systems.FindIndex(r => r.id==sm.GetCurrentSID());
                    if(pos<0)
                    {
                        pos=0;
                        sm.setCurrentSystem(Systems[0]);
                    }
                    ConnectedSystems.SetSelection(pos);

                    this.FirstTime=false;
                    return;
                }

                // Later selections make the chosen system current in the session, then refresh the
                // balance for it.
                sm.setCurrentSystem(Systems[e.Position]);

                await UpdateUI();
            };

            await UpdateUI();
        }
  
        /// <summary>
        /// Reads only the stored Balance entry of SystemMeta and sends nothing. Example: Value
        /// "120" shows as "120" followed by the currency text; a missing entry shows the no-balance
        /// text.
        /// </summary>
        private  async Task UpdateUI()
        {
            SystemMeta meta=new SystemMeta();
            
            SystemMeta val=await meta.GetSystemMeta(PConst.Balance);

            if(val==null){
                LastCharge.Text=LangHelper.getLang(PConst.lng_NoBalance);
            }
            else{
                LastCharge.Text=val.Value+LangHelper.getLang(PConst.lng_Currency);
            }
        }

        /// <summary>
        /// The Up arrow enabled in OnCreate arrives as Android.Resource.Id.Home and closes this
        /// screen; other items go to the base class.
        /// </summary>
        public override bool OnMenuItemSelected ( int featureId, IMenuItem item )
        {
            switch ( item.ItemId )
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                default:
                    break;
            }

            return base.OnMenuItemSelected ( featureId, item );
        }
    }
}
