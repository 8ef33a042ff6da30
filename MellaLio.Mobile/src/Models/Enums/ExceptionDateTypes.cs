/*
 * Date exception actions; Remove is 0 and therefore the default value.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum ExceptionDateTypes
{
    Remove = 0,
    Add = 1,
    Update = 2
}
