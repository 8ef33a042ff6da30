/*
 * Reward measures; Points is 0 and therefore the default reward type.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum RewardTypes
{
    Points = 0,
    Percentage = 1,
    Rank = 2
}
