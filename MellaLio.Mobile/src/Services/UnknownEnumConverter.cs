/*
 * Reads enum values from JSON as StringEnumConverter does, but turns a value that cannot be read
 * into the enum's zero value instead of throwing.
 */
using Newtonsoft.Json.Converters;

namespace MellaLio.Mobile.Services;

public class UnknownEnumConverter : StringEnumConverter
{
    public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type enumType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, enumType, existingValue, serializer);
        }
        catch (Newtonsoft.Json.JsonSerializationException) when (enumType.IsEnum)
        {
            // Gives the value whose underlying number is 0, even if no member is 0; nullable enum
            // types fail the IsEnum filter, so their errors still throw.
            return Activator.CreateInstance(enumType);
        }
    }
}
