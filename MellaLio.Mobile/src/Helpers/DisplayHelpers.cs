/*
 * Formats a point count in three label styles, singular only for exactly 1. Every other count,
 * including 0 and negatives, is plural with N0 grouping in the current culture, so 1500 gives
 * 1,500 Points.
 */
namespace MellaLio.Mobile.Helpers;

public class DisplayHelpers
{
    public static string PointsDisplay(int points)
    {
        if (points == 1)
        {
            return "1 Point";
        }

        return $"{points.ToString("N0")} Points";
    }

    public static string PointsUppercaseDisplay(int points)
    {
        if (points == 1)
        {
            return "1 POINT";
        }

        return $"{points.ToString("N0")} POINTS";
    }

    public static string AvailablePointsDisplay(int points)
    {
        if (points == 1)
        {
            return "1 point available";
        }

        return $"{points.ToString("N0")} points available";
    }
}
