/*
 * Shows the stored connected systems in a ListView and reloads them from ConnectedSystem.GetAll
 * each time the activity resumes, so changes made in other screens appear on return. Tapping a row
 * opens ConnectedSystemEditActivity for that system's id. The adapter's row callbacks either make
 * a system current in the session or delete it after a confirmation dialog. The css field and the
 * adapter are rebuilt together in updateAdapter, so the row positions passed to the callbacks
 * index css directly. The action bar's add item is refused once the list holds
 * PConst.maxConnectedSystem entries.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using System.Threading.Tasks;
using System.Collections.Generic;
using Plugin.Toasts;
using static SecurityAlarm.UDH;

namespace SecurityAlarm
{
    [Activity(Label = "ConnectedSystemsActivity")]
    public class ConnectedSystemsActivity : Activity
    {
        /// <summary>
        /// The adapter on this list is replaced on every reload, and its Count is used below as the
        /// current number of systems.
        /// </summary>
        private ListView lv;
        /// <summary>
        /// Snapshot from the last updateAdapter call, in the same order as the adapter rows; it
        /// stays null until the first OnResume reload completes.
        /// </summary>
        private List<ConnectedSystem> css;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.connectedsystems);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            Title = LangHelper.getLang(PConst.lng_connectedsystemTitle);

            lv = FindViewById<ListView>(Resource.Id.connectedsystemsListView);
            lv.ItemClick += Lv_ItemClick;
        }
        private void Lv_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)       //Item row click
        {
            Android.Content.Intent i = new Android.Content.Intent(this, typeof(ConnectedSystemEditActivity));    //Start connected system edit activity
            // e.Position can index css because the same list was handed to the adapter.
            i.PutExtra("sid", css[e.Position].id);           //put the system id on the Extra
            StartActivity(i);
        }
        protected async override void OnResume()
        {
            base.OnResume();

            // The list is rebuilt on every resume, including the first one, which fills css.
            await updateAdapter();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031")]
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)     //Action bar menu item
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    {
                        Finish();
                        return true;
                    }
                case Resource.Id.toolbarsettingsAdd://add a new connected system
                    {
                        //Heavy validation
                        //Check if number of allowed connected systems is not exceeeded

                        //Since we know the user is not going to reload this data, we can assume its not changed
                        if (lv.Adapter.Count >= PConst.maxConnectedSystem)
                        {
                            // The limit has been reached, so an error toast is shown and the add
                            // screen is not opened.
                            ToastNotificatorImplementation.Init(this);
                            var noti = new ToastNotificatorImplementation();

                            // Notify runs on a background task and is not awaited, so the handler
                            // returns straight away.
                            Task.Run(() =>
                            {
                                noti.Notify(ToastNotificationType.Error
                                    , LangHelper.getLang(PConst.lng_error)
                                    , LangHelper.getLang(PConst.lng_reachMaxConnectedSystem)
                                    , PConst.NotifTime, this);
                            });

                            // False reports that the menu item was not handled.
                            return false;
                        }

                        //Everything is well, so we add a new connected system
                        StartActivity(typeof(ConnectSystem));
                        return true;
                    }

                default:
                    return base.OnMenuItemSelected(featureId, item);
            }

        }
        /// <summary>
        /// A new adapter is built on each call and the row delegates are subscribed on that
        /// instance only, so the previous adapter's handlers go away with it.
        /// </summary>
        private async Task updateAdapter()
        {
            css = await new ConnectedSystem().GetAll();  //Fetch connected systems

            //Adapt the data for listview
            var adp = new ConnectedSystemAdapter(this, css);
            adp.RowActiveDelegate += setActive;
            adp.RowDeleteDelegate += deleteCS;

            lv.Adapter = adp;
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbarsettingsAdd, menu);
            return true;
        }
        private void setAsActive(ConnectedSystem cs)
        {
            new SessionManager().setCurrentSystem(cs);
        }
        /// <summary>
        /// e is the row position from the adapter and is used as an index into css. The order is:
        /// confirm, store the system as current, show a toast, then reload so the rows reflect the
        /// new active system.
        /// </summary>
        async void setActive(object sender, int e)
        {
            Acr.UserDialogs.UserDialogs.Init(this);
            ToastNotificatorImplementation.Init(this);
            var noti = new ToastNotificatorImplementation();

            // confirm comes from UDH through using static, and execution continues only if the
            // user picks yes.
            bool answer = await confirm(
                PConst.lng_sure
                , PConst.lng_ConenctedSystemActiveSureDsc
                , PConst.lng_yes);

            if (!answer)
                return;

            setAsActive(css[e]);
            noti.Notify(ToastNotificationType.Success
                , LangHelper.getLang(PConst.lng_success)
                , LangHelper.getLang(PConst.lng_connectsystemactivesuc), PConst.NotifTime, this);
            await updateAdapter();
        }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031")]
        async void deleteCS(object sender, int e)
        {
            Acr.UserDialogs.UserDialogs.Init(this);
            ToastNotificatorImplementation.Init(this);
            var noti = new ToastNotificatorImplementation();

            //Check to see the user is not about to delete all alarm systems
            if (lv.Adapter.Count == 1)
            {
                // With a single row left, deletion is refused, so this path can never empty the
                // list.
                await noti.Notify(ToastNotificationType.Error
                    , LangHelper.getLang(PConst.lng_error)
                    , LangHelper.getLang(PConst.lng_minimumconnectedsystem)
                    , PConst.NotifTime,
                    this);

                return;
            }

            //Show alert
            bool answer
                = await confirm(
                    PConst.lng_ConenctedSystemSureTitle
                    , PConst.lng_ConenctedSystemSureDsc
                    , PConst.lng_yes);

            if (!answer)
                return;

            var sm = new SessionManager();

            //Check if the alarm is active, delete all off system's activation data then update current system
            if (css[e].id == sm.GetCurrentSID())
            {
                // When the system being deleted is the current one, the session is first switched
                // to the system that GetFirstDeactivated returns for this id, and only then is the
                // row deleted.
                int id = css[e].id;
                var firstDeactive = await ConnectedSystem.GetFirstDeactivated(id);
                sm.setCurrentSystem(firstDeactive);
            }

            var result = await css[e].Delete();
            // A nonzero result from Delete counts as success and reloads the list. Zero shows a
            // warning and leaves the rows unchanged.
            if (result != 0)
            {
                noti.Notify(ToastNotificationType.Success
                    , LangHelper.getLang(PConst.lng_success)
                    , LangHelper.getLang(PConst.lng_connectsystemdeletesuc), PConst.NotifTime, null);

                await updateAdapter();      //Update
            }
            else
            {
                noti.Notify(
                     ToastNotificationType.Warning
                    , LangHelper.getLang(PConst.lng_error), LangHelper.getLang(PConst.lng_tryagain)
                    , PConst.NotifTime, null);
            }
        }
    }
}
