/*
 * Shows log messages as small black text rows, one string per row. The messages are copied once in
 * the constructor, so later additions to the source sequence are not seen; LogMessages is the list
 * the rows are read from. GetView styles a cell at inflation and sets its text on every call.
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
	public class RensanixKonsoleAdapter : BaseAdapter<string>
	{
		public List<string> LogMessages { get; private set; }
		readonly Activity activity;

		public RensanixKonsoleAdapter(Activity context, IEnumerable<string> logMessages) : base()
		{
			this.activity = context;
			this.LogMessages = new List<string>(logMessages);
		}

		public override int Count
		{
			get { return LogMessages.Count; }
		}

		public override string this[int position]
		{
			get { return LogMessages[position]; }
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
				view = activity.LayoutInflater.Inflate(Resource.Layout.RensanixLogCell, null);

				TextView textView = view.FindViewById<TextView>(Resource.Id.Text1);
				Typeface tf = Typeface.CreateFromAsset(activity.Assets, "NeoTechStd-Regular.otf");
				textView.SetTypeface(tf, Typeface.Normal);
				textView.SetTextColor(Android.Graphics.Color.Black);
				// At 10 dip, log lines are smaller than the rows of the other adapters, which
				// keeps long messages compact.
				textView.SetTextSize(Android.Util.ComplexUnitType.Dip, 10);
			}

			string str = this[position];

			TextView textViewText = view.FindViewById<TextView>(Resource.Id.Text1);
			textViewText.Text = str;

			return view;
		}
	}
}
