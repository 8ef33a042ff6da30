namespace MellaLio.Mobile.Helpers;

/// <summary>
/// Glyphs of the solid icon font (FontawesomeSolidPro) that the models name.
/// </summary>
public static class FaSolid
{
    public const string CheckCircle = "\uf058";
    public const string Home = "\uf015";
}
