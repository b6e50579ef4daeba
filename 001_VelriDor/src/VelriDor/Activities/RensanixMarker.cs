using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;

namespace VelriDor.Activities
{
    /// <summary>
    /// A dealer's marker on the dealer map: position, title and the dealer's id as snippet, the
    /// screen pixel it was placed at, and the flags the map screen keeps while thinning markers.
    /// </summary>
    public class RensanixMarker
    {
        private readonly string _title;
        private readonly string _snippet;
        private Marker _marker;

        public RensanixMarker(LatLng position, string title, string snippet)
        {
            Position = position;
            _title = title;
            _snippet = snippet;
        }

        public LatLng Position { get; }
        public int SqlID { get; set; }
        public Point PixelCoordinate { get; set; }
        public bool DeleteTag { get; set; }
        public bool BereitsAufDerKarte { get; set; }

        public void AddMarker(Activity activity, GoogleMap map)
        {
            _marker = map.AddMarker(new MarkerOptions().SetPosition(Position).SetTitle(_title).SetSnippet(_snippet));
        }

        public void RemoveMarker()
        {
            _marker?.Remove();
            _marker = null;
        }

        public void ShowMarker()
        {
            _marker?.ShowInfoWindow();
        }
    }
}
