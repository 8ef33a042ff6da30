/*
 * Subclasses RoundedImage without adding any behaviour; the constructor is empty.
 */
using UXDivers.Mirimex;

namespace MellaLio.Mobile;

public class CircleImage : RoundedImage
{
    public CircleImage()
    {

    }
}
