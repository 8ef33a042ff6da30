/*
 * Only Mobile exists, at 1, so default zero matches no member.
 */
namespace MellaLio.Mobile.Models;

public enum PersonTokenTypes
{
    Mobile = 1
}
