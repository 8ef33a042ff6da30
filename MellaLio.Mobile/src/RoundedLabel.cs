namespace MellaLio.Mobile;

/// <summary>
/// A label drawn as a rounded badge; its look comes from its style.
/// </summary>
public class RoundedLabel : Label
{
}
