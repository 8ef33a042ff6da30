// Stand-in for Microsoft.Maui.Controls.Maps and Microsoft.Maui.Maps: the map view, its pins, the
// region a map shows, and the handlers the kit registers. No map renderer exists here: the map keeps
// the region it was moved to, and the handlers carry no native view.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Maps;

namespace Microsoft.Maui.Maps
{
    /// <summary>
    /// A region of the map: its centre and its height and width in degrees.
    /// </summary>
    public class MapSpan
    {
        public MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Location Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }
    }
}

namespace Microsoft.Maui.Controls.Maps
{
    /// <summary>
    /// A map view. MoveToRegion moves it to show a region, which VisibleRegion then gives; Pins are the
    /// pins placed on it.
    /// </summary>
    public class Map : View
    {
        public Map()
        {
        }

        public Map(MapSpan region)
        {
            MoveToRegion(region);
        }

        public MapSpan VisibleRegion { get; private set; }

        public IList<Pin> Pins { get; } = new List<Pin>();

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }

    /// <summary>
    /// A pin on a map: where it stands, and the title and address its marker shows.
    /// </summary>
    public class Pin : Element
    {
        public Location Location { get; set; }

        public string Label { get; set; }

        public string Address { get; set; }
    }
}

namespace Microsoft.Maui.Maps.Handlers
{
    /// <summary>
    /// The map's handler; without a map renderer it has no native view.
    /// </summary>
    public class MapHandler : ViewHandler<IView, object>
    {
        public static readonly IPropertyMapper<IView, MapHandler> Mapper = new PropertyMapper<IView, MapHandler>(ViewMapper);

        public MapHandler() : base(Mapper)
        {
        }

        protected override object CreatePlatformView() => new object();
    }

    /// <summary>
    /// A pin's handler; without a map renderer it has no native marker.
    /// </summary>
    public class MapPinHandler : ElementHandler<IElement, object>
    {
        public static readonly IPropertyMapper<IElement, MapPinHandler> Mapper = new PropertyMapper<IElement, MapPinHandler>(ElementMapper);

        public MapPinHandler() : base(Mapper)
        {
        }

        protected override object CreatePlatformElement() => new object();
    }
}
