/*
 * Shows a list of dealers, one cell per entry, with postcode and city on one line and the two name
 * parts on another. GetView inflates and styles a cell only when ListView has none to recycle,
 * then fills in the text for the requested position. The constructor copies the input into
 * Haendler, so later changes to the source sequence do not show up.
 */
using System;
using System.Collections.Generic;

using Android.Widget;
using Android.Content;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using SOLLAZO;
using RENSANIX.Core;
using RENSANIX.Core.Model;

namespace VelriDor.Activities.Adapters
{
    public class HaendlerAdapter : BaseAdapter<RensanixHaendler>
    {
        readonly Activity activity;
        public List<RensanixHaendler> Haendler { get; private set; }

        /// <summary>
        /// Counts inflated cells for the log line in GetView; it grows only when no recycled view
        /// is available, so it shows how many cells the list actually creates.
        /// </summary>
        int wievieleDennNoch;

        public HaendlerAdapter(Activity context, IEnumerable<RensanixHaendler> haendler) : base()
        {
            this.activity = context;
            this.Haendler = new List<RensanixHaendler>(haendler);
        }


        public override int Count
        {
            get { return Haendler.Count; }
        }

        public override RensanixHaendler this[int position]
        {
            get { return Haendler[position]; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                wievieleDennNoch++;
                SOLLAZO.JKTools.JKLog("Noch eine Cell: " + wievieleDennNoch.ToString());

                view = activity.LayoutInflater.Inflate(Resource.Layout.RensanixHaendlerCell, null);

				TextView textViewOrt = view.FindViewById<TextView>(Resource.Id.TextViewOrt);
				// Both fields are limited to one line, so long names or city names do not make
				// rows taller.
				textViewOrt.SetMaxLines(1);
                Typeface tf = Typeface.CreateFromAsset(activity.Assets, "UniversLTStd-LightCn.otf");
                textViewOrt.SetTypeface(tf, Typeface.Normal);

				TextView textViewName = view.FindViewById<TextView>(Resource.Id.TextViewName);
				textViewName.SetMaxLines(1);
                Typeface tf2 = Typeface.CreateFromAsset(activity.Assets, "UniversLTStd-BoldCn.otf");
				textViewName.SetTypeface(tf2, Typeface.Normal);

				textViewOrt.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
				textViewName.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
            }

            RensanixHaendler currentHaendler = Haendler[position];
			TextView textOrt = view.FindViewById<TextView>(Resource.Id.TextViewOrt);

            // String.Format writes a null argument as empty text, so a dealer without
            // CustomerName2 shows its name followed by a trailing space.
            textOrt.Text = String.Format("{0} {1}", currentHaendler.CustomerPostCode, currentHaendler.CustomerCity);

            TextView textName = view.FindViewById<TextView>(Resource.Id.TextViewName);
            textName.Text = String.Format("{0} {1}", currentHaendler.CustomerName, currentHaendler.CustomerName2);

            return view;
        }
    }
}
