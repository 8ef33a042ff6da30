/*
 * Icon button sides: Left is the implicit value 0 and Right is 1.
 */
namespace MellaLio.Mobile;

public enum IconButtonPosition
{
    Left,
    Right,
}
