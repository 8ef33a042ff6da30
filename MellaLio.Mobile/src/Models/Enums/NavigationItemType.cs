/*
 * Navigation destinations are listed alphabetically and numbered 0 to 24 in that order; because
 * the numbers are explicit, a new entry needs its own unused value instead of its alphabetical
 * slot.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum NavigationItemType
{
    Activities = 0,
    BeaconFinder = 1,
    Behaviors = 2,
    Classes = 3,
    Contact = 4,
    Events = 5,
    Faq = 6,
    Flex = 7,
    GradeLeaderboard = 8,
    GroupLeaderboard  = 9,
    HouseLeaderboard  = 10,
    HallPass = 11,
    HealthCheck = 12,
    IndividualLeaderboard = 13,
    Interventions = 14,
    Profile = 15,
    Purchases = 16,
    SchoolPage = 17,
    ScanTest = 18,
    SignOut = 19,
    Store = 20,
    Surveys = 21,
    Tickets = 22,
    UpdateSettings = 23,
    Voting = 24
}
