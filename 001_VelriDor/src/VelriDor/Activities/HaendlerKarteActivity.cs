/*
 * Shows dealers as markers on a Google map and thins them out so that no two drawn markers sit too
 * close together on screen. OnCreate sets up the two buttons and requests the map. OnMapReady
 * stores the map, wires its events, and centres on a dealer that another screen asked to show
 * through the shared singleton. Each camera move cancels the previous pending update, waits one
 * second and then runs UpdatePOIsAsync with its own cancellation source. That method loads the
 * dealers inside the visible bounds, flags markers that left the view or crowd an earlier marker,
 * and adds markers for dealers with enough room. It then removes flagged markers from the map and
 * draws the new ones.
 */
using Android.App;
using Android.OS;
using RENSANIX.Core;
using System;
using Android.Graphics;
using Android.Widget;
using RENSANIX.Core.Model;
using Android.Content;
using System.Collections.Generic;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using SOLLAZO;

namespace VelriDor.Activities
{
    [Activity(Label = "RENSANIX", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class HaendlerKarteActivity : RootActivity, IOnMapReadyCallback
    {
        /// <summary>
        /// Stays null until OnMapReady runs, so the location button and ShowHaendlerOnMap both
        /// check it before using it.
        /// </summary>
        private GoogleMap map;
        private MapFragment mapFragment;
        /// <summary>
        /// Holds the source of the latest camera move. It is replaced on every move, so an update
        /// started by an older move sees its own source cancelled.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Markers kept between updates. BereitsAufDerKarte tells whether a marker is drawn, and
        /// DeleteTag marks it for removal in the current round only.
        /// </summary>
        private List<RensanixMarker> ListOfMarkers = new List<RensanixMarker>();
        /// <summary>
        /// The last fix reported by MyLocationChange. It stays null until the first fix, and in
        /// that case the location button shows an error dialog instead of moving the camera.
        /// </summary>
        private LatLng UserLocation;

        private RensanixActionBar _rensanixActionbar;
        /// <summary>
        /// Created on first access with the Standort menu type, so OnResume always gets the same
        /// instance.
        /// </summary>
        RensanixActionBar BActionBar
        {
            get
            {
                if (_rensanixActionbar == null)
                {
                    _rensanixActionbar = new RensanixActionBar(this, (int)RensanixActionBar.RensanixMenuType.Standort);
                }
                return _rensanixActionbar;
            }
        }
         

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.HaendlerKarte_activity);
            // Registers this screen in the shared list of active activities.
            RensanixSingletonAndroid.Instance.ActiveActivities.Add(this);

            mapFragment = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.map);
            // The map arrives later through OnMapReady, so map is null until then.
            mapFragment.GetMapAsync(this);

            var face = Typeface.CreateFromAsset(this.Assets, "NeoTechStd-Regular.otf");
            Button rensanixButtonStandort = (Button)FindViewById(Resource.Id.RensanixButtonStandort);
            Button rensanixButtonHaendlerVerzeichnis = (Button)FindViewById(Resource.Id.RensanixButtonHaendlerVerzeichnis);
            rensanixButtonStandort.Text = "Eigener Standort";
            rensanixButtonStandort.SetBackgroundColor(VelriDorSettings.RensanixBlueSelected);
            rensanixButtonStandort.SetTypeface(face, Android.Graphics.TypefaceStyle.Normal);
            rensanixButtonStandort.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);

            rensanixButtonStandort.Click += delegate
            {
                if (map != null)
                {
                    if (UserLocation == null)
                    {
                        var alert = new AlertDialog.Builder(this);
                        alert.SetTitle("Fehler");
                        alert.SetMessage("Die Koordinaten konnten nicht ermittel werden.");
                        alert.SetCancelable(true);
                        alert.Create().Show();
                        return;
                    }

                    // Zoom 14 with no tilt or bearing, a wider view than the zoom 18 used when
                    // centring on a single dealer.
                    CameraPosition cameraPosition = new CameraPosition(UserLocation, 14f, 0f, 0f);
                    map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
                }
            };
            rensanixButtonHaendlerVerzeichnis.Text = "Händlerverzeichnis";
            rensanixButtonHaendlerVerzeichnis.SetBackgroundColor(VelriDorSettings.RensanixGrey);
            rensanixButtonHaendlerVerzeichnis.SetTypeface(face, Android.Graphics.TypefaceStyle.Normal);
            rensanixButtonHaendlerVerzeichnis.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
            rensanixButtonHaendlerVerzeichnis.Click += delegate
             {
                 var intent = new Intent(this, typeof(HaendlerActivity));
                 StartActivity(intent);
             };

            Button rensanixButtonMore = (Button)FindViewById(Resource.Id.RensanixButtonMore);
            // The third button is not used on this screen.
            rensanixButtonMore.Visibility = Android.Views.ViewStates.Gone;
        }
        protected override void OnResume()
        {
            base.OnResume();
            BActionBar.ResetActionBarSelectState();

            // A dealer sent from another screen is shown once, because ShowHaendlerOnMap clears
            // the request before doing anything else; before the map is ready it waits for
            // OnMapReady.
            if(RensanixSingleton.Instance.SelectedHaendlerAufDerKarteAnzeigen != null)
            {
                ShowHaendlerOnMap();
            }
        }

        /// <summary>
        /// Moves the pending request into SelectedHaendler and sets its SelectAnnotation flag, then
        /// saves it. The next UpdatePOIsAsync that loads this dealer opens its info window and
        /// clears the flag again. If the map is not ready yet, the method returns before touching
        /// the request, so OnMapReady can still handle it.
        /// </summary>
        async void ShowHaendlerOnMap()
        {
            if (map == null)
                return;

            RensanixSingleton.Instance.SelectedHaendler = RensanixSingleton.Instance.SelectedHaendlerAufDerKarteAnzeigen;
            RensanixSingleton.Instance.SelectedHaendlerAufDerKarteAnzeigen = null;
            RensanixSingleton.Instance.SelectedHaendler.SelectAnnotation = true;
            await RensanixSingleton.Instance.RensanixRepo.SaveRensanixHaendlerAsync(RensanixSingleton.Instance.SelectedHaendler);

            // Zoom 18 places the dealer close up. This camera move also triggers CameraChange,
            // which loads the marker that gets selected.
            CameraPosition cameraPosition = new CameraPosition(new LatLng(RensanixSingleton.Instance.SelectedHaendler.Latitude, RensanixSingleton.Instance.SelectedHaendler.Longitude), 18f, 0f, 0f);
            // A failed camera move is only logged.
            try
            {
                map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
            }
            catch (Exception e)
            {
                JKTools.JKLog("SOLLAZO#265# OnResume AnimateCamera " + e.Message);
            }
        }

        public async void OnMapReady(GoogleMap googleMap)
        {
            map = googleMap;

            //Maps erstellen
            map.UiSettings.CompassEnabled = false;
            // The built-in map controls are turned off; the screen's own button handles moving to
            // the user's location.
            map.UiSettings.MyLocationButtonEnabled = false;
            map.UiSettings.ZoomControlsEnabled = false;
            map.UiSettings.MapToolbarEnabled = false;
            map.UiSettings.RotateGesturesEnabled = false;
            map.UiSettings.TiltGesturesEnabled = false;

            map.MyLocationChange += delegate (object _, GoogleMap.MyLocationChangeEventArgs e)
            {
                // Only the coordinates are kept, for the location button.
                UserLocation = new LatLng(e.Location.Latitude, e.Location.Longitude);
            };

            map.CameraChange += async (object sender, GoogleMap.CameraChangeEventArgs e) =>
            {
                // Cancelling the previous source stops both its pending delay and any update it
                // has already started.
                if (cancellationTokenSource == null)
                {
                    cancellationTokenSource = new CancellationTokenSource();
                }
                else
                {
                    cancellationTokenSource.Cancel();
                    cancellationTokenSource = new CancellationTokenSource();
                }
                // The local copy matters because a later move may replace the field while this
                // handler is awaiting. Checks must use the source of this move.
                var cts = cancellationTokenSource;

                try
                {
                    // Debounce example: with moves at 0 ms and 400 ms, the first delay is
                    // cancelled and only the second move's update runs, at about 1400 ms.
                    await Task.Delay(1000, cts.Token);
                }
                catch (TaskCanceledException)
                {
                    //Nothing to do
                }

                // The delay either finishes or throws when cancelled, so the state of the source
                // decides whether this move still gets to run the update.
                if (!cts.IsCancellationRequested)
                {
                   // This move's own source is passed and checked inside, so a newer camera move
                   // can stop this update partway through.
                   await UpdatePOIsAsync(map, cts);
                }               
            };


           map.MarkerClick  += (object sender, GoogleMap.MarkerClickEventArgs e) =>
            {
                
                if(e.Marker != null)
                {
                    // Opens the tapped marker's info window; tapping that window leads to the
                    // details screen.
                    e.Marker.ShowInfoWindow();
                }
            };

            map.InfoWindowClick += async (object sender, GoogleMap.InfoWindowClickEventArgs e) =>
            {
                // The marker's snippet is parsed as an integer id and looked up in the repository.
                // If the lookup returns null, nothing happens.
                int SqlID = int.Parse(e.Marker.Snippet);
                RensanixHaendler clickedHaendler = await RensanixSingleton.Instance.RensanixRepo.GetRensanixHaendlerAsyncWithID(SqlID);
               

                if (clickedHaendler !=null)
                {
                    RensanixSingleton.Instance.SelectedHaendler = clickedHaendler;
                    Intent intent = new Intent(this, typeof(HaendlerDetailsActivity));
                    StartActivity(intent);
                }  
            };

            // Handles a request that came in through OnResume before the map was ready.
            if (RensanixSingleton.Instance.SelectedHaendlerAufDerKarteAnzeigen != null)
            {
                ShowHaendlerOnMap();
            }

            // The location layer is turned on only after location permission is granted; without
            // it, it stays off.
            if (await JKAndroidPermissions.LocationPermission())
            {
                map.MyLocationEnabled = true;
            }        
        }

        /// <summary>
        /// Brings the drawn markers in line with the current view. Existing markers and the loaded
        /// dealers get screen pixel positions. Out-of-view markers and crowding markers are
        /// flagged, and dealers with room get new markers. Flagged drawn markers are removed and
        /// unflagged new ones are drawn. The passed source is checked at several points; on
        /// cancellation the method returns early, and the next update starts from whatever state
        /// this one left.
        /// </summary>
        async Task UpdatePOIsAsync(GoogleMap googleMap, CancellationTokenSource cts)
        {
            // The minimum gap is in screen pixels and scales with density: 50 at zoom 12 and
            // above, 100 from 9 to below 12, and 150 below 9. For example, density 2.0 at zoom 10
            // gives 200 pixels.
            float dichte = this.Resources.DisplayMetrics.ScaledDensity;
            double minAbstand = 50 * dichte;
            if (googleMap.CameraPosition.Zoom < 14)
            {
                minAbstand = 50 * dichte;
            }
            if (googleMap.CameraPosition.Zoom < 12)
            {
                minAbstand = 100 * dichte;
            }
            if (googleMap.CameraPosition.Zoom < 9)
            {
                minAbstand = 150 * dichte;
            }


            // Stays null if the query is cancelled, and the null check below then ends the update.
            List<RensanixHaendler> customersForCoordinate = null;
            // The bounds are read once and used for both the area query and the out-of-view test.
            LatLngBounds latLngBounds = googleMap.Projection.VisibleRegion.LatLngBounds;

            try
            {
                await Task.Run(async () =>
                {
                    customersForCoordinate = await RensanixSingleton.Instance.RensanixRepo.GetHaendlerForArea(latLngBounds.Northeast.Longitude, latLngBounds.Northeast.Latitude, latLngBounds.Southwest.Longitude, latLngBounds.Southwest.Latitude, cts);
                }, cts.Token);
            }
            catch (TaskCanceledException)
            {
                //Nothing to do
            }

            if (customersForCoordinate == null)
            {
                return;
            }

            foreach (RensanixMarker marker in ListOfMarkers)
            {
                // Pixel positions change with every camera move, so they are recomputed here.
                // Delete flags are cleared so they reflect only this round.
                marker.PixelCoordinate = googleMap.Projection.ToScreenLocation(marker.Position);
                marker.DeleteTag = false;
                if (cts.Token.IsCancellationRequested)
                {
                    return;
                }
            }

            foreach (RensanixHaendler customer in customersForCoordinate)
            {
                // Each dealer's screen position is computed here, outside Task.Run, so the
                // background step below only compares stored numbers.
                Point pixel = googleMap.Projection.ToScreenLocation(new LatLng(customer.Latitude, customer.Longitude));
                customer.PixelKoordinateX = pixel.X;
                customer.PixelKoordinateY = pixel.Y;
            }

           // newMarkers is a working copy of the list, but it holds the same marker objects, so
           // DeleteTag changes made on it reach the ListOfMarkers entries. onlyTheAddedMarkers
           // collects the new markers so they can be appended afterwards.
           List<RensanixMarker> newMarkers = new List<RensanixMarker>();
            List<RensanixMarker> onlyTheAddedMarkers = new List<RensanixMarker>();
            newMarkers.AddRange(ListOfMarkers);
            List<RensanixHaendler> customersForCoordinateThreadCopy = new List<RensanixHaendler>(customersForCoordinate);
            // The value -1 means no marker's info window is opened in this round.
            int selectAnnotationForMarkerWithSqlId = -1;

            try
            {
                await Task.Run(async () =>
                {
                    //Löschen überflüssiger Marker
                    if (newMarkers.Any())
                    {
                        foreach (RensanixMarker marker in newMarkers)
                        {
                            // A marker whose position lies outside the visible bounds on either
                            // axis is flagged.
                            if (marker.Position.Latitude < latLngBounds.Southwest.Latitude || marker.Position.Latitude > latLngBounds.Northeast.Latitude ||
                                marker.Position.Longitude < latLngBounds.Southwest.Longitude || marker.Position.Longitude > latLngBounds.Northeast.Longitude)
                            {
                                //Wenn nicht im Sichtbarkeitsbereich
                                marker.DeleteTag = true;
                            }
                        }

                        //+ Überschneidung mit anderen Markern
                        for (int i = newMarkers.Count()-1; i >= 0; i--)
                        {
                            // Each marker is compared with every marker before it in the list, and
                            // the later one of a close pair is flagged. Example with a minimum gap
                            // of 50: markers at x=0 and x=30 leave index 0 kept and index 1
                            // flagged. A flagged marker still flags the markers after it.
                            RensanixMarker marker1 = newMarkers[i];
                            int positionOfMarker = i - 1;
                            for (int j = positionOfMarker; j >= 0; j--)
                            {
                                RensanixMarker marker2 = newMarkers[j];

                                double distanzMarker1zuMarker2 = Math.Sqrt((marker2.PixelCoordinate.X - marker1.PixelCoordinate.X) * (marker2.PixelCoordinate.X - marker1.PixelCoordinate.X) + (marker2.PixelCoordinate.Y - marker1.PixelCoordinate.Y) * (marker2.PixelCoordinate.Y - marker1.PixelCoordinate.Y));
                                if (distanzMarker1zuMarker2 < minAbstand)
                                {
                                    marker1.DeleteTag = true;
                                }
                            }
                        }
                    }

                    //Hinzufügen der neuen POIs
                    foreach (RensanixHaendler he in customersForCoordinateThreadCopy)
                    {
                        // Stays false only if no existing marker of another dealer lies within the
                        // minimum gap.
                        bool removePoiFlag = false;
                        Point suggestedPoint = new Point((int)he.PixelKoordinateX, (int)he.PixelKoordinateY);

                        // A dealer within the minimum gap of any existing marker gets no marker,
                        // even one flagged for deletion, so a marker leaving the view can still
                        // block a dealer for one round. Its own marker does not block it.
                        foreach (RensanixMarker marker in newMarkers)
                        {
                            double abstandProbePointZuMarker = Math.Sqrt(((suggestedPoint.X - marker.PixelCoordinate.X) * (suggestedPoint.X - marker.PixelCoordinate.X) + ((suggestedPoint.Y - marker.PixelCoordinate.Y) * (suggestedPoint.Y - marker.PixelCoordinate.Y))));
                            if (minAbstand > abstandProbePointZuMarker && marker.SqlID != he.Id)
                            {
                                removePoiFlag = true;
                                break;
                            }
                        }

                        if (removePoiFlag == false)
                        {
                            //Prüfen, das nicht selbe Sql ID wie Marker bereits in Liste
                            //Ist notwändig, da durch überlappung oder falche zugabe des letzten Markers das vorkommen dazu führt, das 2x der selbe Marker am Punkt liegt
                            bool markerVorhanden = false;
                            // An existing marker for the same dealer is kept again by clearing its
                            // flag, instead of adding a second marker.
                            foreach (RensanixMarker marker in newMarkers)
                            {
                                if (marker.SqlID == he.Id)
                                {
                                    markerVorhanden = true;
                                    marker.DeleteTag = false;
                                }
                            }

                            if (!markerVorhanden)
                            {
                                // The new marker reuses the pixel position computed above and is
                                // not drawn yet; the drawing loop at the end adds it to the map.
                                RensanixMarker newMarker = new RensanixMarker(new LatLng(he.Latitude, he.Longitude), he.CustomerName, he.Id.ToString());
                                newMarker.DeleteTag = false;
                                newMarker.SqlID = he.Id;
                                newMarker.PixelCoordinate = suggestedPoint;
                                newMarker.BereitsAufDerKarte = false;
                                newMarkers.Add(newMarker);
                                onlyTheAddedMarkers.Add(newMarker);
                            }

                            if(he.SelectAnnotation == true)
                            {
                                // Clearing and saving the flag makes the info window open only
                                // once. The id is remembered for the drawing loop.
                                he.SelectAnnotation = false;
                                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixHaendlerAsync(he);
                                selectAnnotationForMarkerWithSqlId = he.Id;
                            }
                        }
                    }
                }, cts.Token);
            }
            catch (TaskCanceledException)
            {
                //Nothing to do
            }

            // Only the new markers are appended, because the older ones are already in the list.
            ListOfMarkers.AddRange(onlyTheAddedMarkers);

            if (ListOfMarkers.Any())
            {
                // The loop walks backwards so that Remove does not shift entries that are still to
                // be visited. Only markers that are both flagged and drawn are removed from the
                // map and the list.
                for (int i = ListOfMarkers.Count - 1; i >= 0; i--)
                {
                    RensanixMarker marker = ListOfMarkers[i];
                    if (marker.DeleteTag && marker.BereitsAufDerKarte)
                    {
                        marker.RemoveMarker();
                        ListOfMarkers.Remove(marker);
                    }
                    if (cts.Token.IsCancellationRequested)
                    {
                        return;
                    }
                }
            }
                                                                             

            foreach (RensanixMarker marker in ListOfMarkers)
            {
                // A marker is drawn only if it is not on the map yet and not flagged. The selected
                // dealer's info window is then opened on its marker.
                if (!marker.BereitsAufDerKarte && !marker.DeleteTag)
                {
                    marker.AddMarker(this, googleMap);
                    marker.BereitsAufDerKarte = true;
                }

                if(selectAnnotationForMarkerWithSqlId == marker.SqlID)
                {
                    marker.ShowMarker();
                }
                
                if (cts.Token.IsCancellationRequested)
                {
                    return;
                }
            }
        }
    }

}
