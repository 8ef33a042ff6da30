/*
 * Two icon styles: Line takes the implicit value 0 and Fill takes 1.
 */
namespace MellaLio.Mobile;

public enum IconAttribute
{
    Line,
    Fill
}
