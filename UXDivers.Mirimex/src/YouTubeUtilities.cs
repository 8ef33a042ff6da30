using System.Net;

namespace UXDivers.Mirimex;

internal static class YouTubeUtilities
{
    /// <summary>
    /// Splits a query string ("a=1&amp;b=x%20y") into its decoded keys and values; a key without
    /// "=" gets an empty value and a repeated key keeps its last value.
    /// </summary>
    public static Dictionary<string, string> ParseQueryString(string query)
    {
        var result = new Dictionary<string, string>();
        foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var separator = pair.IndexOf('=');
            var key = WebUtility.UrlDecode(separator < 0 ? pair : pair.Substring(0, separator));
            result[key] = separator < 0 ? "" : WebUtility.UrlDecode(pair.Substring(separator + 1));
        }
        return result;
    }
}
