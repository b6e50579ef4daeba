// Stand-in for the Google Play services Maps binding (Android.Gms.Maps, .Model): a map with a camera,
// a Web-Mercator projection on the map view's size, markers and info windows. No tiles are drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : Android.Runtime.IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    /// <summary>The view a &lt;fragment android:name="...MapFragment"/&gt; puts into the layout.</summary>
    public class MapView : Android.Widget.FrameLayout
    {
        public MapView(Context context) : base(context) { Map = new GoogleMap(this); }
        public GoogleMap Map { get; }
    }

    public class MapFragment : Android.App.Fragment
    {
        internal MapView MapView => View as MapView;

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            var map = MapView.Map;
            // As on a device, the map is ready a while after its screen has shown (it loads first).
            Device.Current.PostDelayed(() =>
            {
                callback.OnMapReady(map);
                map.RaiseCameraChange(); // the first layout of the map reports its camera once
            }, 500);
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool CompassEnabled { get; set; } = true;
        public bool MyLocationButtonEnabled { get; set; } = true;
        public bool ZoomControlsEnabled { get; set; }
        public bool MapToolbarEnabled { get; set; } = true;
        public bool RotateGesturesEnabled { get; set; } = true;
        public bool TiltGesturesEnabled { get; set; } = true;
        public bool ZoomGesturesEnabled { get; set; } = true;
        public bool ScrollGesturesEnabled { get; set; } = true;
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(CameraPosition position) { Position = position; }
        internal CameraPosition Position { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(cameraPosition);
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(new CameraPosition(latLng, zoom, 0, 0));
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(new CameraPosition(latLng, float.NaN, 0, 0));
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        readonly MapView view;
        bool myLocationEnabled;
        internal readonly List<Marker> markers = new List<Marker>();
        internal GoogleMap(MapView view) { this.view = view; }

        public UiSettings UiSettings { get; } = new UiSettings();
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2f, 0f, 0f);
        public Projection Projection => new Projection(CameraPosition, view.Width, MapHeight);
        internal int MapHeight => view.Height > 0 ? view.Height : 1500;
        internal IList<Marker> Markers => markers;

        public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;
        public event EventHandler<CameraChangeEventArgs> CameraChange;
        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

        /// <summary>When turned on, the device's GPS position (if set) is reported through MyLocationChange.</summary>
        public bool MyLocationEnabled
        {
            get => myLocationEnabled;
            set { myLocationEnabled = value; if (value) Device.Current.Post(ReportLocation); }
        }

        internal void ReportLocation()
        {
            var gps = Device.Current.Gps;
            if (!myLocationEnabled || gps == null) return;
            MyLocationChange?.Invoke(this, new MyLocationChangeEventArgs(new Android.Locations.Location("gps") { Latitude = gps[0], Longitude = gps[1] }));
        }

        /// <summary>
        /// The camera jumps at once and CameraChange is posted for the new position; in Google Maps
        /// an animated update moves the camera over a span of time.
        /// </summary>
        public void AnimateCamera(CameraUpdate update) { MoveCamera(update); }

        public void MoveCamera(CameraUpdate update)
        {
            var p = update.Position;
            // Only a camera position without a zoom keeps the current zoom. Tilt and bearing still
            // go back to 0 here, whereas Google Maps keeps the current tilt and bearing when only
            // the target changes.
            CameraPosition = float.IsNaN(p.Zoom) ? new CameraPosition(p.Target, CameraPosition.Zoom, 0, 0) : p;
            Device.Current.Post(RaiseCameraChange);
        }

        internal void RaiseCameraChange() { CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition)); }

        public Marker AddMarker(MarkerOptions options)
        {
            var m = new Marker(this, options);
            markers.Add(m);
            return m;
        }

        public void Clear() { markers.Clear(); }

        /// <summary>
        /// If no handler is set, or the handler leaves Handled false, this stub only shows the info
        /// window. Google Maps also moves the camera to the marker in that case.
        /// </summary>
        internal void TapMarker(Marker m)
        {
            var h = MarkerClick;
            if (h == null) { m.ShowInfoWindow(); return; }
            var args = new MarkerClickEventArgs(false, m);
            h(this, args);
            if (!args.Handled) m.ShowInfoWindow();
        }

        internal void TapInfoWindow(Marker m) { InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(m)); }

        public class MyLocationChangeEventArgs : EventArgs
        {
            public MyLocationChangeEventArgs(Android.Locations.Location location) { Location = location; }
            public Android.Locations.Location Location { get; }
        }

        public class CameraChangeEventArgs : EventArgs
        {
            public CameraChangeEventArgs(CameraPosition position) { Position = position; }
            public CameraPosition Position { get; }
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker) { Handled = handled; Marker = marker; }
            public bool Handled { get; set; }
            public Marker Marker { get; }
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }
    }

    /// <summary>Web-Mercator: the world is 256 dp * 2^zoom wide (dp = 3 px), centred on the camera target.</summary>
    public sealed class Projection : Java.Lang.Object
    {
        readonly double cx, cy, world;
        readonly int w, h;

        internal Projection(CameraPosition cam, int width, int height)
        {
            w = width; h = height;
            world = 256.0 * 3 * Math.Pow(2, cam.Zoom);
            cx = X(cam.Target.Longitude); cy = Y(cam.Target.Latitude);
        }

        double X(double lng) => (lng + 180.0) / 360.0 * world;
        double Y(double lat)
        {
            var s = Math.Sin(Math.Max(-85.05, Math.Min(85.05, lat)) * Math.PI / 180);
            return (0.5 - Math.Log((1 + s) / (1 - s)) / (4 * Math.PI)) * world;
        }

        public Android.Graphics.Point ToScreenLocation(LatLng location) =>
            new Android.Graphics.Point((int)Math.Round(X(location.Longitude) - cx + w / 2.0), (int)Math.Round(Y(location.Latitude) - cy + h / 2.0));

        public LatLng FromScreenLocation(Android.Graphics.Point point)
        {
            double x = point.X - w / 2.0 + cx, y = point.Y - h / 2.0 + cy;
            double lng = x / world * 360.0 - 180.0;
            double lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y / world))) * 180 / Math.PI;
            return new LatLng(lat, lng);
        }

        public VisibleRegion VisibleRegion
        {
            get
            {
                var nw = FromScreenLocation(new Android.Graphics.Point(0, 0));
                var se = FromScreenLocation(new Android.Graphics.Point(w, h));
                return new VisibleRegion(new LatLngBounds(new LatLng(se.Latitude, nw.Longitude), new LatLng(nw.Latitude, se.Longitude)));
            }
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => FormattableString.Invariant($"{Latitude:0.#####},{Longitude:0.#####}");
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        public bool Contains(LatLng p) => p.Latitude >= Southwest.Latitude && p.Latitude <= Northeast.Latitude && p.Longitude >= Southwest.Longitude && p.Longitude <= Northeast.Longitude;
    }

    public sealed class VisibleRegion : Java.Lang.Object
    {
        public VisibleRegion(LatLngBounds bounds) { LatLngBounds = bounds; }
        public LatLngBounds LatLngBounds { get; }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }
        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string name) { Name = name; }
        internal string Name { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public const float HueRed = 0f, HueAzure = 210f, HueBlue = 240f;
        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor("default");
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor("hue " + hue);
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(Device.Current.ResourceName(resourceId));
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor("bitmap");
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        readonly Android.Gms.Maps.GoogleMap map;
        internal Marker(Android.Gms.Maps.GoogleMap map, MarkerOptions o) { this.map = map; Position = o.Position; Title = o.Title; Snippet = o.Snippet; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public bool Visible { get; set; } = true;
        public bool IsInfoWindowShown { get; private set; }
        public string Id => "m" + Handle;

        public void ShowInfoWindow() { foreach (var m in map.markers) m.IsInfoWindowShown = false; IsInfoWindowShown = true; }
        public void HideInfoWindow() { IsInfoWindowShown = false; }
        public void Remove() { map.markers.Remove(this); IsInfoWindowShown = false; }
        /// <summary>
        /// The body is empty, so the marker's icon never changes here, unlike Google Maps, where
        /// the new icon is drawn. A Marker also does not take the Icon from its MarkerOptions.
        /// </summary>
        public void SetIcon(BitmapDescriptor icon) { }
    }
}
