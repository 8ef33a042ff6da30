/*
 * Navigation entry with a type, name, description, icon, badge and item count; IsHealthCheckType
 * marks health check entries.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models;

public class NavigationItem
{
    public NavigationItemType Type { get; set; }

    public string? Name { get; set; }

    public string? Description { get; set; }

    public string? Icon { get; set; }

    public int Badge { get; set; }

    public int ItemCount { get; set; }


    public bool IsHealthCheckType => Type == NavigationItemType.HealthCheck;
}
