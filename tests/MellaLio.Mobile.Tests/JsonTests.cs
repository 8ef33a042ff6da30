/*
 * Deserializes a small holder with Newtonsoft and the app's UnknownEnumConverter, checking that a
 * known enum name reads to its value and an unknown name reads to the enum's default instead of
 * failing.
 */
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Newtonsoft.Json;

namespace MellaLio.Mobile.Tests;

public class JsonTests
{
    private class Holder
    {
        public CheckInMethods Method { get; set; }
    }

    [Fact]
    public void UnknownEnumConverter_ReadsKnownNames_AndFallsBackToZeroForUnknownOnes()
    {
        var settings = new JsonSerializerSettings { Converters = { new UnknownEnumConverter() } };

        // The known name is taken from the enum itself, so the test does not depend on any
        // member's spelling.
        var known = JsonConvert.DeserializeObject<Holder>("{\"Method\":\"" + Enum.GetName((CheckInMethods)1) + "\"}", settings);
        var unknown = JsonConvert.DeserializeObject<Holder>("{\"Method\":\"NoSuchMethod\"}", settings);

        Assert.Equal((CheckInMethods)1, known.Method);
        Assert.Equal(default(CheckInMethods), unknown.Method);
    }
}
