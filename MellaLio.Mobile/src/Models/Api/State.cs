/*
 * Data holder pairing a state code with its display name.
 */
namespace MellaLio.Mobile.Models.Api;

public class State
{
    public string Code { get; set; }

    public string Name { get; set; }
}
