/*
 * Wrapper that carries a single error string in Value.
 */
namespace MellaLio.Mobile.Models;

public class ErrorValue
{
    public string Value { get; set; }
}
