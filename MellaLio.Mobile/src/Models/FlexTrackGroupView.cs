/*
 * Describes a flex track group by code, name and hex color, and picks black or white text so
 * labels stay readable on that color.
 */
using Microsoft.Maui.Graphics;

namespace MellaLio.Mobile.Models;

public class FlexTrackGroupView
{
    public FlexTrackGroupView()
    {
    }

    public FlexTrackGroupView(string code)
    {
        Code = code;
    }

    public FlexTrackGroupView(string code, string name, string color)
    {
        Code = code;
        Name = name;
        ColorCode = color;
    }

    public string Code { get; set; }
    public string Name { get; set; }
    public string ColorCode { get; set; }

    public string FontColor
    {
        get
        {
            var color = Color.FromArgb(ColorCode);

            // Color.FromArgb parses the hex code into channels from 0 to 1. A sum of at least 2.7,
            // meaning an average of 0.9 or brighter, gets black text, and darker colors get white;
            // "#FFFFFF" sums to 3 and gets black.
            return (color.Red + color.Green + color.Blue) >= 2.7d ? "#000000" : "#FFFFFF";
        }
    }
}
