/*
 * Renders the Mirimex Map on Android through Google Maps so marker icons follow the zoom level.
 * ConnectHandler requests the native map and listens for layout changes; OnMapReady caches the
 * GoogleMap and hooks marker taps, camera changes and the info window adapter. Pins that arrive
 * before the map is ready are parked and added later by InitialUpdate, which also replays the base
 * handler's recorded region and map elements once. A camera change that alters the zoom calls
 * DrawPinMaps, and marker taps are matched back to pins by coordinates.
 */
using System.Collections;
using System.Reflection;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Java.Lang;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Maps.Handlers;
using Microsoft.Maui.Platform;
using Application = Android.App.Application;
using GoogleMap = Android.Gms.Maps.GoogleMap;
using View = Android.Views.View;
using Microsoft.Maui.Graphics;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Maps
{
	public class MapHandler : Microsoft.Maui.Maps.Handlers.MapHandler
	{
		/// <summary>
		/// Records which icon set the markers carry, so DrawPinMaps redraws only when the zoom
		/// crosses the threshold; NotInitialize lets the first draw run on either side.
		/// </summary>
		enum PinState
		{
			Default,
			NotInitialize,
			Custom
		}

		private PinState _pinsState = PinState.NotInitialize;
		private IList<Microsoft.Maui.Controls.Maps.Pin> _customPins;
		private Map _mirimexMap;
		/// <summary>
		/// Native markers created by AddPins and linked to pins through MarkerId; null before the
		/// first AddPins with a ready map, and again right after MapPins removes them.
		/// </summary>
		private List<Marker> _markers;
		private MapCallbackHandler _mapReady;
		private GoogleMap _cachedMap;

		// This is a work around to initialize the map only after Maui initializes the map itself
		// And adds markers already to it
		// Only then do we proceed to custom init the native map for our custom pins
		// Since Pin only work when the map is connected (they depend on the MauiContext)
		private double _lastZoomLevelRenderer = -1.0;
		/// <summary>
		/// Cleared once InitialUpdate has replayed the region, pins and elements, so later layout
		/// changes only refresh the visible region.
		/// </summary>
		private bool _init = true;
		/// <summary>
		/// Pins received before the map or MauiContext was ready; AddPins clears it once they are
		/// added.
		/// </summary>
		private IList _pins;

		/// <summary>
		/// Starts from the view mapper; Pins goes to this class's MapPins so pins become markers
		/// DrawPinMaps can restyle, while the other entries use mapping methods not defined in this
		/// class.
		/// </summary>
		public static IPropertyMapper<IMap, IMapHandler> CustomMapper = new PropertyMapper<IMap, IMapHandler>(Microsoft.Maui.Handlers.ViewHandler.ViewMapper)
		{
			[nameof(IMap.MapType)] = MapMapType,
			[nameof(IMap.IsShowingUser)] = MapIsShowingUser,
			[nameof(IMap.IsScrollEnabled)] = MapIsScrollEnabled,
			[nameof(IMap.IsTrafficEnabled)] = MapIsTrafficEnabled,
			[nameof(IMap.IsZoomEnabled)] = MapIsZoomEnabled,
			[nameof(IMap.Pins)] = MapPins,
			[nameof(IMap.Elements)] = MapElements,
		};

		public MapHandler() : base(CustomMapper)
		{
			LicenseVerifier.VerifyFeature(LicenseFeatures.Maps);
		}


		/// <summary>
		/// The template, or the one a selector picks for the pin, is bound to the pin's
		/// BindingContext, laid out at its requested size and converted with the main page's
		/// MauiContext. Sizes are pixels, dips times density: WidthRequest 200 at density 2.75
		/// gives 550. Without a template it returns null.
		/// </summary>
		public View GetInfoWindow(Marker marker)
		{
			if (_mirimexMap.InformationWindowTemplate != null)
			{
				var pin = GetCustomPin(marker);
				Microsoft.Maui.Controls.View content;
				if (_mirimexMap.InformationWindowTemplate is DataTemplateSelector dataTemplateSelector)
				{
					content = (dataTemplateSelector.SelectTemplate(pin, null)?.CreateContent()) as Microsoft.Maui.Controls.View;
				}
				else
				{
					content = _mirimexMap.InformationWindowTemplate.CreateContent() as Microsoft.Maui.Controls.View;
				}

				content.BindingContext = pin.BindingContext;

				var image = ViewToImageService.ConvertFormsToBitmap(content, content.WidthRequest * DeviceDisplay.Current.MainDisplayInfo.Density, content.HeightRequest * DeviceDisplay.Current.MainDisplayInfo.Density);
				// Layout sets Width and Height, which every pixel size below is computed from.
				content.Layout(new Microsoft.Maui.Graphics.Rect(0, 0, content.WidthRequest, content.HeightRequest));

				var infoFrame = content.ToPlatform(Microsoft.Maui.Controls.Application.Current.MainPage.Handler.MauiContext);
				infoFrame.LayoutParameters = new Android.Views.ViewGroup.LayoutParams((int)(content.Width * infoFrame.Resources.DisplayMetrics.Density), (int)(content.Height * infoFrame.Resources.DisplayMetrics.Density));

				var infoFramePanel = new Android.Widget.LinearLayout(Application.Context);
				infoFramePanel.LayoutParameters = new Android.Views.ViewGroup.LayoutParams((int)(content.Width * infoFramePanel.Resources.DisplayMetrics.Density), (int)(content.Height * infoFramePanel.Resources.DisplayMetrics.Density));
				infoFramePanel.AddView(infoFrame);

				var infoContent = new Android.Widget.LinearLayout(Application.Context);
				infoContent.LayoutParameters = new Android.Views.ViewGroup.LayoutParams((int)(content.Width * infoContent.Resources.DisplayMetrics.Density), (int)(content.Height * infoContent.Resources.DisplayMetrics.Density));
				infoContent.AddView(infoFramePanel);

				return infoContent;
			}

			return null;
		}

		public View GetInfoContents(Marker marker)
		{
			return null;
		}

		protected override void ConnectHandler(MapView platformView)
		{
			_mapReady = new MapCallbackHandler(this);
			platformView.GetMapAsync(_mapReady);

			_mirimexMap = VirtualView as Map;
			// Gives the control access to the camera zoom; DisconnectHandler clears it again.
			_mirimexMap.GetZoomLevel = GetZoomLevel;

			// Keep a reference to the pins list to be able to access them during the callbacks
			_customPins = _mirimexMap.Pins;

			// Layout changes drive InitialUpdate, which waits for both the native map and the base
			// handler's recorded region.
			platformView.LayoutChange += MapViewLayoutChange;
			
			base.ConnectHandler(platformView);
		}


		protected override void DisconnectHandler(MapView platformView)
		{
			if (_cachedMap != null)
				_cachedMap.MarkerClick -= NativeMap_MarkerClick;
			platformView.LayoutChange -= MapViewLayoutChange;

			_mirimexMap.GetZoomLevel = null;			
			base.DisconnectHandler(platformView);
		}

		/// <summary>
		/// Called from MapCallbackHandler once Google Maps is ready; until then _cachedMap is null
		/// and AddPins and InitialUpdate return early. With MapStyle Dark, the DarkTheme.json
		/// Android asset must be present.
		/// </summary>
		protected virtual void OnMapReady(GoogleMap map)
		{
			_cachedMap = map;

			_cachedMap.MarkerClick += NativeMap_MarkerClick;
			_cachedMap.SetInfoWindowAdapter(_mapReady);
			_cachedMap.CameraChange += NativeMap_CameraChange;

			if (_mirimexMap.MapStyle == MapStyle.Dark)
			{
				using (var reader = new StreamReader(Context.Assets.Open("DarkTheme.json")))
				{
					string mapStyle = reader.ReadToEnd();
					_cachedMap.SetMapStyle(new MapStyleOptions(mapStyle));
				}
			}
		}

		/// <summary>
		/// Pans that keep the zoom do nothing; the -1 start value differs from any real zoom, so
		/// the first camera event draws pins and raises ZoomLevelChanged.
		/// </summary>
		void NativeMap_CameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
		{
			var zoom = GetZoomLevel();
			if (_lastZoomLevelRenderer != zoom)
			{
				_lastZoomLevelRenderer = zoom;
				DrawPinMaps();
				_mirimexMap.RaiseZoomChanged(VirtualView, _lastZoomLevelRenderer);
			}
		}

		/// <summary>
		/// With threshold 12, zoom 10 sets default icons once, records Default and returns; a later
		/// zoom 13 applies PinImage from file if set, otherwise the pin's PinContent rendered to a
		/// 100 by 100 bitmap, otherwise the default icon. HidePinMarks blocks both switches unless
		/// forceRefresh is true.
		/// </summary>
		void DrawPinMaps(bool forceRefresh = false)
		{
			if (_lastZoomLevelRenderer < _mirimexMap.UseDefaultPinsWhenZoomIs)
			{
				if ((_pinsState is not PinState.Default && !_mirimexMap.HidePinMarks) || forceRefresh)
				{
					// Show default pins on far Zoom
					foreach (var pin in _mirimexMap.Pins)
					{
						var marker = GetMarkerForPin(pin);
						marker?.SetIcon(null); 
					}

					_pinsState = PinState.Default;
					return;
				}
			}

			if (_lastZoomLevelRenderer >= _mirimexMap.UseDefaultPinsWhenZoomIs)
			{
				if ((_pinsState is not PinState.Custom && !_mirimexMap.HidePinMarks) || forceRefresh)
				{
					_pinsState = PinState.Custom;
					
					foreach (var pin in _mirimexMap.Pins)
					{
						var marker = GetMarkerForPin(pin);
						if (marker != null)
						{
							if (!string.IsNullOrEmpty(_mirimexMap.PinImage))
							{
								marker.SetIcon(BitmapDescriptorFactory.FromFile(_mirimexMap.PinImage));
							}
							else if (pin is Pin mirimexPin && mirimexPin.PinContent is Microsoft.Maui.Controls.View view)
							{
								marker.SetIcon(BitmapDescriptorFactory.FromBitmap(ViewToImageService.ConvertFormsToBitmap(view, 100, 100)));
							}
							else
								marker.SetIcon(null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills the options from the pin's location, label and address; the icon starts as the
		/// default so DrawPinMaps decides the custom look, and HidePinMarks makes the marker fully
		/// transparent.
		/// </summary>
		protected virtual void SetUpMarker(Microsoft.Maui.Controls.Maps.Pin pin, MarkerOptions marker)
		{
			marker.SetPosition(new LatLng(pin.Location.Latitude, pin.Location.Longitude));
			marker.SetTitle(pin.Label);
			marker.SetSnippet(pin.Address);

			if (_mirimexMap.HidePinMarks)
			{
				marker.SetIcon(null);
				marker.SetAlpha(0.0f);
			}
			else
			{
				marker.SetIcon(null);
			}
		}

		double GetZoomLevel() => _cachedMap.CameraPosition.Zoom;

		/// <summary>
		/// Runs for every marker tap; the pin passed on may be null when no pin shares the marker's
		/// position.
		/// </summary>
		private void NativeMap_MarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
		{
			// Prevent the default info window from showing when a pin is tapped
			e.Handled = _mirimexMap.HidePinInfoWindow;
			_mirimexMap.RaisePinClicked(VirtualView, GetCustomPin(e.Marker));
		}

		/// <summary>
		/// Compares both coordinates by exact equality against the Pins list captured in
		/// ConnectHandler; when pins share a position the first wins, and no match gives null.
		/// </summary>
		Microsoft.Maui.Controls.Maps.Pin GetCustomPin(Marker marker)
		{
			return _customPins.FirstOrDefault(x => x.Location.Latitude == marker.Position.Latitude && x.Location.Longitude == marker.Position.Longitude);
		}

		/// <summary>
		/// Linear search of _markers by the Id that AddPins wrote into MarkerId; null when markers
		/// are not created yet or none matches.
		/// </summary>
		protected Marker GetMarkerForPin(Microsoft.Maui.Controls.Maps.Pin pin)
		{
			Marker nativeMarker = null;
			if (_markers != null)
			{
				for (int i = 0; i < _markers.Count; i++)
				{
					var marker = _markers[i];
					if (marker.Id == (string)pin.MarkerId)
					{
						nativeMarker = marker;
						break;
					}
				}
			}
			return nativeMarker;
		}

		// Computes the visible region from the four corners of the map view
		void UpdateVisibleRegion(LatLng pos)
		{
			if (_cachedMap == null)
				return;

			var projection = _cachedMap.Projection;
			var width = PlatformView.Width;
			var height = PlatformView.Height;

			var bounds1 = projection.FromScreenLocation(new global::Android.Graphics.Point(0, 0));
			var bounds2 = projection.FromScreenLocation(new global::Android.Graphics.Point(width, 0));
			var bounds3 = projection.FromScreenLocation(new global::Android.Graphics.Point(0, height));
			var bounds4 = projection.FromScreenLocation(new global::Android.Graphics.Point(width, height));

			// The larger difference across either diagonal covers a rotated or tilted view:
			// corners at latitudes 10.2 and 9.8 give a delta of 0.4, centered on the camera target
			// passed in.
			var latitudeDelta = System.Math.Max(System.Math.Abs(bounds1.Latitude - bounds4.Latitude), System.Math.Abs(bounds2.Latitude - bounds3.Latitude));
			var longitudeDelta = System.Math.Max(System.Math.Abs(bounds1.Longitude - bounds4.Longitude), System.Math.Abs(bounds2.Longitude - bounds3.Longitude));

			VirtualView.VisibleRegion = new MapSpan(new Location(pos.Latitude, pos.Longitude), latitudeDelta, longitudeDelta);
		}

        private void MapViewLayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
			// The changes in MapView layout are a deciding factor when to initialize the map
			// We need the Maui Markers to be initialized and in place before the base handler's MoveToRegion
			// That will then trigger the pins drawing and call
			// GetMarkerForPin, which we use on CameraChange of our map to change the pins visually
			// So we need to make sure to initialize the Map after the base Maui Handler is initialized and is ready
			InitialUpdate();
        }

        /// <summary>
        /// Runs on every layout change but does the one-time setup only after the map is ready and
        /// the base handler has recorded a region, retrying on later layouts until then.
        /// </summary>
        void InitialUpdate()
        {
			if (_cachedMap == null)
				return;

			// Reads the base handler's private fields by name; if a name is not found, GetField
			// returns null and the call throws.
			var lastMoveToRegion = (MapSpan)GetInstanceField(typeof(Microsoft.Maui.Maps.Handlers.MapHandler),  this, "_lastMoveToRegion");
			var elements = (IList)GetInstanceField(typeof(Microsoft.Maui.Maps.Handlers.MapHandler), this, "_elements");

			// Initialize only once
			if (_init && lastMoveToRegion != null)
			{
				// Replays the recorded region through the base handler's non-public MoveToRegion,
				// then adds the pins parked by AddPins and the map elements.
				typeof(Microsoft.Maui.Maps.Handlers.MapHandler)
					.GetMethod("MoveToRegion", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(this, new object[] { lastMoveToRegion, false });

				if (this._pins != null)
					AddPins(this._pins);

				// Draw elements
				if (elements != null)
				{
					typeof(Microsoft.Maui.Maps.Handlers.MapHandler)
						.GetMethod("AddMapElements", BindingFlags.Instance | BindingFlags.NonPublic)
						.Invoke(this, new object[] { elements });
				}

				_init = false;
			}
			
			// Keep the cache updated for the handler of the visible region
			UpdateVisibleRegion(this.Map.CameraPosition.Target);
		}

		/// <summary>
		/// Called whenever Pins changes: all existing native markers are removed and every pin is
		/// re-added. New markers start with the default icon, so when markers existed before,
		/// DrawPinMaps(true) restores the zoom-based look; on the first call the camera change
		/// draws it instead.
		/// </summary>
		public static void MapPins(IMapHandler handler, IMap map)
		{
			if (handler is MapHandler mapHandler)
			{
				var hasMarkers = false;

				if (mapHandler._markers != null)
				{
					// Clear old pins
					hasMarkers = true;
					for (int i = 0; i < mapHandler._markers.Count; i++)
					{
						mapHandler._markers[i].Remove();
					}

					mapHandler._markers = null;		
				}
					
				//re-add pins
				mapHandler.AddPins((IList)map.Pins);

				// Restore the correct appearance
				if (hasMarkers && map.Pins.Count > 0)
				{
					mapHandler.DrawPinMaps(true);
				}
			}
		}

		/// <summary>
		/// Parks the list first so InitialUpdate can add it when the map or MauiContext is not
		/// ready yet. Each pin's own handler supplies the MarkerOptions, and the marker Id is
		/// written back to MarkerId for GetMarkerForPin; pins without an IMapPinHandler are
		/// skipped.
		/// </summary>
		private void AddPins(System.Collections.IList pins)
		{
			_pins = pins;
			if ((_cachedMap is null) || (MauiContext is null))
				return;

			if (_markers == null)
				_markers = new List<Marker>();

			foreach (var i in pins)
			{
				var pin = (IMapPin)i;
				if (pin.ToHandler(MauiContext) is not IMapPinHandler pinHandler)
				{
					continue;
				}

				MarkerOptions options = pinHandler.PlatformView;
				SetUpMarker(pin as Microsoft.Maui.Controls.Maps.Pin, options);

				var marker = _cachedMap.AddMarker(options);
				pin.MarkerId = marker.Id;
				_markers.Add(marker);
			}
			
			_pins = null;
		}

		// Reflection helpers to access private fields of the base handler
		object GetInstanceField(Type type, object instance, string fieldName)
		{
			// The field must be declared on the given type itself, since GetField does not return
			// private fields of its base classes.
			BindingFlags bindFlags = BindingFlags.Instance
									 | BindingFlags.Public | BindingFlags.NonPublic
									 | BindingFlags.Static;
			FieldInfo field = type.GetField(fieldName, bindFlags);
			return field.GetValue(instance);
		}

		void SetInstanceField(Type type, object instance, string fieldName, object value)
		{
			BindingFlags bindFlags = BindingFlags.Instance
									 | BindingFlags.Public | BindingFlags.NonPublic
									 | BindingFlags.Static;
			FieldInfo field = type.GetField(fieldName, bindFlags);
			field.SetValue(instance, value);
		}

		/// <summary>
		/// Java callback object that Google Maps calls; it forwards map readiness, camera moves and
		/// info window requests to the handler until it is disposed.
		/// </summary>
		private class MapCallbackHandler :
			Java.Lang.Object,
			global::Android.Gms.Maps.GoogleMap.IInfoWindowAdapter,
			global::Android.Gms.Maps.IOnMapReadyCallback,
			global::Android.Gms.Maps.GoogleMap.IOnCameraMoveListener
		{
			MapHandler _handler;
			GoogleMap _googleMap;

			public MapCallbackHandler(MapHandler mapHandler)
			{
				_handler = mapHandler;
			}

			public void OnMapReady(GoogleMap googleMap)
			{
				_googleMap = googleMap;
				_handler?.OnMapReady(googleMap);
			}

			void GoogleMap.IOnCameraMoveListener.OnCameraMove()
			{
				if (_googleMap == null)
					return;

				_handler?.UpdateVisibleRegion(_googleMap.CameraPosition.Target);
			}

			protected override void Dispose(bool disposing)
			{
				// Drops the handler and map references so later callbacks become no-ops through
				// the null checks.
				if (disposing && _handler != null)
				{
					_handler = null;
					_googleMap = null;
				}

				base.Dispose(disposing);
			}

			public View GetInfoContents(Marker marker)
			{
				return _handler?.GetInfoContents(marker);
			}

			/// <summary>
			/// Forwards to the handler's GetInfoWindow; without a template it returns null, so the
			/// default info window is shown.
			/// </summary>
			public View GetInfoWindow(Marker marker)
			{
				return _handler?.GetInfoWindow(marker);
			}
		}
	}
}
