/*
 * Data holder pairing a country code with its display name.
 */
namespace MellaLio.Mobile.Models.Api;

public class Country
{
    public string Code { get; set; }

    public string Name { get; set; }
}
