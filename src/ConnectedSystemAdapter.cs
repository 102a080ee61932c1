/*
 * Shows connected alarm units as list rows with a name, a phone number and two buttons that raise
 * RowActiveDelegate or RowDeleteDelegate with the row position. The constructor copies the list
 * into an array and reads the current SID once from SessionManager. Later changes to either of
 * these therefore need a new adapter. In GetView the row whose id equals that SID is tinted and
 * loses its activate button, and with only one unit the delete button is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace SecurityAlarm
{
    public class ConnectedSystemAdapter : BaseAdapter<ConnectedSystem>
    {
        ConnectedSystem[] list;
        Context context;
        /// <summary>
        /// This is -1 until the constructor replaces it with GetCurrentSID; each row's id is
        /// compared with it.
        /// </summary>
        int curSid=-1;
        public ConnectedSystemAdapter(Context c, List<ConnectedSystem> list)
        {
            context = c;
            // The array is a snapshot, so Count and the indexer do not see later additions to or
            // removals from the caller's list.
            this.list = list.ToArray();
            SessionManager sm = new SessionManager();
            curSid = sm.GetCurrentSID();
        }
        /// <summary>
        /// Both events pass the row position, not the unit id; subscribers get the unit through the
        /// indexer or GetItemId.
        /// </summary>
        public  event EventHandler<int> RowActiveDelegate;
        public event EventHandler<int> RowDeleteDelegate;

        public override long GetItemId(int position)
        {
            // The unit's own id is used as the row id instead of the position.
            return this[position].id;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            //reuse the view if called in GetView
            if (view == null) view = LayoutInflater.From(context)
                .Inflate(Resource.Layout.itemOfSystemsHorizontal, null, false);
            //populate the view with our data
            TextView nameTxt = view.FindViewById<TextView>(Resource.Id.name);
            TextView telTxt = view.FindViewById<TextView>(Resource.Id.tel);

            ImageButton btnActive = view.FindViewById<ImageButton>(Resource.Id.activeItemBtn);
            ImageButton btnDelete = view.FindViewById<ImageButton>(Resource.Id.deleteItemBtn);
            // The buttons are kept non-focusable so that the ListView row can still take item
            // clicks and focus.
            btnActive.Focusable = false;
            btnActive.FocusableInTouchMode = false;
            btnActive.Clickable = true;
            btnDelete.Focusable = false;
            btnDelete.FocusableInTouchMode = false;
            btnDelete.Clickable = true;
            // Handlers are added only to a new row view; a reused one keeps its handlers, which
            // take the row's position from the view's tag.
            view.Tag = position;
            if (convertView == null)
            {
                btnDelete.Click += (sender, e) => {

                    RowDeleteDelegate(this, (int)view.Tag);
                };
                btnActive.Click += (sender, e) => {

                    RowActiveDelegate(this, (int)view.Tag);
                };
            }
            // A reused row view may have shown the current unit.
            btnActive.Visibility = ViewStates.Visible;
            btnActive.Enabled = true;
            view.SetBackgroundColor(Color.Transparent);
            // The array length is fixed at construction, so this choice holds for every row of
            // this adapter.
            if (this.list.Length==1)
            {
                btnDelete.Visibility = ViewStates.Gone;
                btnDelete.Enabled = false;
            }
            // For example, with curSid 3 the row for id 3 gets the light green Rgb(223, 240, 216)
            // and no activate button, while the other rows keep the transparent reset above.
            if (this.list[position].id== curSid)
            {

                btnActive.Visibility = ViewStates.Gone;
                btnActive.Enabled = false;
                view.SetBackgroundColor(Color.Rgb(223, 240, 216));
            }
            nameTxt.Text = this[position].name;
            telTxt.Text = this[position].tel;
            return view;
        }

        public override int Count
        {
            get { return list.Length; }
        }

        public override ConnectedSystem this[int index]
        {
            get { return list[index]; }
        }
    }
}
