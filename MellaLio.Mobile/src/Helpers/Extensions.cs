using System.Collections;
using System.Net;

namespace MellaLio.Mobile.Helpers;

/// <summary>
/// Null and empty checks, string shortening and status checks used across the app.
/// </summary>
public static class Extensions
{
    public static bool IsNull(this object value) => value == null;

    public static bool IsNotNull(this object value) => value != null;

    public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

    public static bool IsNotNullOrEmpty(this string value) => !string.IsNullOrEmpty(value);

    /// <summary>
    /// True for a null collection and for one without items.
    /// </summary>
    public static bool IsNullOrEmpty(this IEnumerable items) => items == null || !items.GetEnumerator().MoveNext();

    public static bool IsNotNullOrEmpty(this IEnumerable items) => !items.IsNullOrEmpty();

    /// <summary>
    /// Cuts the text to at most maxLength characters; null stays null.
    /// </summary>
    public static string Truncate(this string value, int maxLength) =>
        value == null || value.Length <= maxLength ? value : value.Substring(0, maxLength);

    /// <summary>
    /// Drops the double quotes around a message that the server sent as a JSON string.
    /// </summary>
    public static string RemoveQuotes(this string value) => value?.Replace("\"", string.Empty);

    public static bool IsSuccessCode(this HttpStatusCode statusCode) => (int)statusCode is >= 200 and <= 299;
}
