/*
 * A short school entry: code, name, city and state, with no logic.
 */
namespace MellaLio.Mobile.Models.Api;

public class SchoolItem
{
    public string Code { get; set; }

    public string Name { get; set; }

    public string City { get; set; }

    public string State { get; set; }
}
