/*
 * Picks one stream entry from an HTML-encoded, comma-separated list of query strings and returns
 * its url, plus its "s" value and a companion key name when that value is present. Each entry is
 * parsed into a key/value map. Entries are ranked first by container type and then by quality for
 * the current device idiom, and the first ranked entry that has a "url" key wins. Missing pieces
 * come back as null tuple members rather than as exceptions.
 */
namespace UXDivers.Mirimex
{
    using System;
    using System.Linq;
    using System.Net;
    using Microsoft.Maui.Devices;

    static class YoutubeStreamMapProcessor
    {
        /// <summary>
        /// Returns (url, sig, subKey). All three are null when no entry has a url, and the last two
        /// are null when the chosen entry has no non-empty "s".
        /// </summary>
        public static ValueTuple<string, string, string> Process(string encodedStream)
        {
            // Decoding happens before splitting, so an HTML-encoded comma also separates entries.
            var bestMatch = WebUtility.HtmlDecode(encodedStream)
                            .Split(',')
                            .Select(YouTubeUtilities.ParseQueryString)
                            .OrderBy(s =>
                            {
                                // Lower keys sort first, so mp4 (10) beats 3gpp, flv and webm. An
                                // entry with no type or another type gets int.MaxValue and ties at
                                // the end; because OrderBy is stable, tied entries keep their
                                // input order.
                                if (s.ContainsKey("type"))
                                {
                                    var type = s["type"];
                                    if (type.Contains("video/mp4"))
                                    {
                                        return 10;
                                    }
                                    else if (type.Contains("video/3gpp"))
                                    {
                                        return 20;
                                    }
                                    else if (type.Contains("video/x-flv"))
                                    {
                                        return 30;
                                    }
                                    else if (type.Contains("video/webm"))
                                    {
                                        return 40;
                                    }
                                    return int.MaxValue;
                                }
                                return int.MaxValue;
                            })
                            .ThenBy(s =>
                            {
                                if (s.ContainsKey("quality"))
                                {
                                    var quality = s["quality"];
                                    // On a phone "medium" ranks 0, "high" 1 and "small" 2. On
                                    // other idioms "high" and "medium" swap places.
                                    if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                                    {
                                        return Array.IndexOf(new string[] { "medium", "high", "small" }, quality);
                                    }
                                    else
                                    {
                                        return Array.IndexOf(new string[] { "high", "medium", "small" }, quality);
                                    }
                                }
                                else
                                {
                                    // An entry without a quality ties with "medium": it gets 0 on
                                    // a phone and 1 elsewhere, the same index "medium" gets in
                                    // each list.
                                    if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                                    {
                                        return 0;
                                    }
                                    else
                                    {
                                        return 1;
                                    }
                                }
                            })
                            .FirstOrDefault(s => s.ContainsKey("url"));
            
            // The url filter applies only after ranking, so the best-ranked entry that has a url
            // is chosen. An empty list, or one whose entries all lack a url, gives null.
            string url;
            if (bestMatch != null && bestMatch.TryGetValue("url", out url))
            {
                string sig;
                // A present but empty "s" counts as absent, so the url is returned alone.
                if (bestMatch.TryGetValue("s", out sig) && !string.IsNullOrEmpty(sig))
                {
                    string subKey = bestMatch.ContainsKey("sp") ? bestMatch["sp"] : "signature";
                    return new ValueTuple<string, string, string>(url, sig, subKey);
                }
                return new ValueTuple<string, string, string>(url, null, null);
            }
            return new ValueTuple<string, string, string>(null, null, null);
        }
    }
}
