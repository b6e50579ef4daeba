/*
 * Lists indication strings as plain text rows. The constructor copies the sequence into
 * Indikationen, and GetView inflates and styles a cell only when no recycled view is passed in. It
 * then sets the text of the requested entry on new and reused cells alike, and item ids are simply
 * positions.
 */
using System.Collections.Generic;

using Android.Widget;
using Android.Content;
using Android.App;
using Android.Graphics;
using SOLLAZO;
using RENSANIX.Core;
using RENSANIX.Core.Model;

namespace VelriDor.Activities.Adapters
{
    public class IndikationenAdapter : BaseAdapter<string>
    {
        public List<string> Indikationen { get; private set; }
        readonly Activity activity;

        public IndikationenAdapter(Activity context, IEnumerable<string> indikationen) : base()
        {
            this.activity = context;
            this.Indikationen = new List<string>(indikationen);
        }

        public override int Count
        {
            get { return Indikationen.Count; }
        }

        public override string this[int position]
        {
            get { return Indikationen[position]; }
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
                view = activity.LayoutInflater.Inflate(Resource.Layout.RensanixIndikationenCell, null);

                TextView textView = view.FindViewById<TextView>(Resource.Id.TextIndikationenText);
                Typeface tf = Typeface.CreateFromAsset(activity.Assets, "NeoTechStd-Regular.otf");
                textView.SetTypeface(tf, Typeface.Normal);
                textView.SetTextColor(Android.Graphics.Color.Black);
                textView.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
            }

            // Goes through the indexer, so a position outside Indikationen throws just as List
            // indexing does.
            string str = this[position];

            TextView textViewText = view.FindViewById<TextView>(Resource.Id.TextIndikationenText);
            textViewText.Text = str;

            return view;
        }
    }
}
