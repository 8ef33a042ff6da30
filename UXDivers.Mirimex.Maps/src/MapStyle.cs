/*
 * Names the two color schemes a map can be drawn in.
 */
namespace UXDivers.Mirimex.Maps;

public enum MapStyle
{
    Light,
    Dark
}
