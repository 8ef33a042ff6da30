/*
 * Menu entry kinds numbered 0 to 14, with CustomLink set apart at 100, so 15 through 99 have no
 * named member.
 */
namespace MellaLio.Mobile.Models;

public enum AppMenuTypes
{
    Custom = 0,
    Profile = 1,
    HallPasses = 2,
    Activities = 3,
    Events = 4,
    Interventions = 5,
    InterventionSignUps = 6,
    Voting = 7,
    Surveys = 8,
    Leaderboards = 9,
    SchoolWebPage = 10,
    Store = 11,
    FlexSessions = 12,
    FlexSessionSignUps = 13,
    DailySchedule = 14,
    CustomLink = 100
}
