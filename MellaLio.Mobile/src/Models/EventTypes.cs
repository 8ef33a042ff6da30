/*
 * Event kinds start at 1, so a default zero matches nothing.
 */
namespace MellaLio.Mobile.Models;

public enum EventTypes
{
    OneTime = 1,
    Repeating = 2
}
