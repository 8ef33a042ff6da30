namespace MellaLio.Mobile.Helpers;

/// <summary>
/// Glyphs of the solid icon font (FontawesomeSolidPro) under their icon names.
/// </summary>
public static class FontAwesomeProSolidIcons
{
    public const string circleCheck = "\uf058";
}
