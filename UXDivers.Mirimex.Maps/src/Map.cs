/*
 * Extends the MAUI map control with bindable settings that the Android MapHandler reads: the pin
 * icon, hiding pin marks, a zoom threshold for default pins, a dark style and an info window
 * template. The control cannot measure its own zoom, so the handler assigns GetZoomLevel when it
 * connects and clears it when it disconnects. The handler also reports zoom changes and marker
 * taps back through RaiseZoomChanged and RaisePinClicked. Both constructors check the maps
 * license.
 */
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Maps
{
	public class Map : Microsoft.Maui.Controls.Maps.Map
	{
		/// <summary>
		/// Also read when native markers are created: true makes them fully transparent and stops
		/// DrawPinMaps from swapping icons unless a refresh is forced.
		/// </summary>
		public static readonly BindableProperty HidePinMarksProperty =
			BindableProperty.Create(nameof(HidePinMarks), typeof(bool), typeof(Map), null, BindingMode.OneWay, null, null, null, null, null);

		internal static readonly BindableProperty InformationWindowTemplateProperty =
			BindableProperty.Create(nameof(InformationWindowTemplate), typeof(DataTemplate), typeof(Map), null, BindingMode.OneWay, null, null, null, null, null);

		public static readonly BindableProperty PinImageProperty =
			BindableProperty.Create(nameof(PinImage), typeof(string), typeof(Map), null, BindingMode.OneWay, null, null, null, null, null);

		public static readonly BindableProperty MapStyleProperty =
			BindableProperty.Create(nameof(MapStyle), typeof(MapStyle), typeof(Map), null, BindingMode.OneWay, null, null, null, null, null);

		public static readonly BindableProperty PinClickedCommandProperty =
			BindableProperty.Create(nameof(PinClickedCommand), typeof(System.Windows.Input.ICommand), typeof(Map), null, BindingMode.OneWay, null, null, null, null, null);

		internal static readonly BindableProperty HidePinInfoWindowProperty =
			BindableProperty.Create(nameof(HidePinInfoWindow), typeof(bool), typeof(Map), null, BindingMode.OneWay, null, null, null, null, null);

		public static readonly BindableProperty InitialPositionProperty =
			BindableProperty.Create(nameof(InitialPosition), typeof(Location), typeof(Map), null, BindingMode.OneWay, null,
				(b, o, n) => ((Map)b).UpdateInitialPosition(n) , null, null, null);
		
		/// <summary>
		/// Zoom threshold: below it markers use the default icon, at or above it the custom look;
		/// with 12, zoom 11.5 shows defaults and zoom 12 shows custom icons.
		/// </summary>
		public static readonly BindableProperty UseDefaultPinsWhenZoomIsProperty =
			BindableProperty.Create(nameof(UseDefaultPinsWhenZoomIs), typeof(double), typeof(Map), null, BindingMode.OneWay, null, null, null, null, null);
		
		public event EventHandler<double> ZoomLevelChanged;

			
		public event EventHandler<Pin> PinClicked;

		public bool HidePinMarks
		{
			get => (bool)GetValue(HidePinMarksProperty);
			set => SetValue(HidePinMarksProperty, value);
		}

		internal DataTemplate InformationWindowTemplate
		{
			get => (DataTemplate)GetValue(InformationWindowTemplateProperty);
			set => SetValue(InformationWindowTemplateProperty, value);
		}

		public string PinImage
		{
			get => (string)GetValue(PinImageProperty);
			set => SetValue(PinImageProperty, value);
		}

		public MapStyle MapStyle
		{
			get => (MapStyle)GetValue(MapStyleProperty);
			set => SetValue(MapStyleProperty, value);
		}

		public System.Windows.Input.ICommand PinClickedCommand
		{
			get => (System.Windows.Input.ICommand)GetValue(PinClickedCommandProperty);
			set => SetValue(PinClickedCommandProperty, value);
		}

		internal bool HidePinInfoWindow
		{
			get => (bool)GetValue(HidePinInfoWindowProperty);
			set => SetValue(HidePinInfoWindowProperty, value);
		}

		public Location InitialPosition
		{
			get => (Location)GetValue(InitialPositionProperty);
			set => SetValue(InitialPositionProperty, value);
		}

		public double UseDefaultPinsWhenZoomIs
		{
			get => (double)GetValue(UseDefaultPinsWhenZoomIsProperty);
			set => SetValue(UseDefaultPinsWhenZoomIsProperty, value);
		}

		public Map() : base()
		{
			LicenseVerifier.VerifyFeature(LicenseFeatures.Maps);
		}

		public Map(MapSpan region) : base(region)
		{
			LicenseVerifier.VerifyFeature(LicenseFeatures.Maps);
			// Only this constructor sets it, so marker taps suppress the native tap handling only
			// on maps built from a region.
			HidePinInfoWindow = true;
		}

		/// <summary>
		/// Valid only while a handler is connected, since the handler supplies this delegate and
		/// clears it on disconnect.
		/// </summary>
		public double ZoomLevel  => GetZoomLevel();
		public Func<double> GetZoomLevel { private get; set; }

		public void RaiseZoomChanged(object sender, double newZoomLevel)
			=> this.ZoomLevelChanged?.Invoke(sender, newZoomLevel);

		public void RaisePinClicked(object sender, Pin pinClicked)
		{
			PinClicked?.Invoke(sender, pinClicked);
			// Subscribers run before the command, and the pin may be null when the tapped marker
			// matched no pin.
			PinClickedCommand?.Execute(pinClicked);
		}

		void UpdateInitialPosition(object newPosition)
		{
			if (newPosition is Location pos)
			{
				// Centers on the new location with a 0.1-degree latitude and longitude span; a
				// value that is not a Location, such as null, leaves the camera where it is.
				MoveToRegion(new MapSpan(pos, 0.1, 0.1));
			}
		}
	}
}
