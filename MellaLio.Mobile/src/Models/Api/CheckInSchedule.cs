using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// Time window and check-in method for one event, intervention or flex session: only the member
/// for its kind is set. The check-in items copy its fields and derived location values.
/// </summary>
public class CheckInSchedule
{
    public Event Event { get; set; }

    public Intervention Intervention { get; set; }

    public FlexSession Session { get; set; }

    public SchoolLocation Location { get; set; }

    public bool ConfirmLocation { get; set; }

    public bool HasLocation => Location.IsNotNull();

    /// <summary>
    /// With no Location, these read 0.
    /// </summary>
    public decimal LocationLatitude => HasLocation ? Location.Latitude : decimal.Zero;

    public decimal LocationLongitude => HasLocation ? Location.Longitude : decimal.Zero;

    public int LocationRadius => HasLocation ? Location.Radius : 0;
}
