/*
 * Declares person-facing data access. Local methods read the stored person, badges and
 * notifications; remote methods fetch points, leaderboards, rewards, classes, groups, activities,
 * events, behaviors, interventions, flex sessions, surveys, polls, sales, hall passes and health
 * checks. Most remote reads return RemoteDataResult<T>, while cancels, the hall pass close and
 * notification fetches return only RemoteDataResultTypes; several methods take showLoading,
 * defaulting to false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Services;

public interface IPersonService
{
    Task<PersonView> GetLocalPersonView(string schoolCode);

    Task<List<PersonBadgeView>> GetPersonBadgesView();

    /// <summary>
    /// Unlike GetLocalPersonView, which takes a school code, the remote fetch takes none.
    /// </summary>
    Task<RemoteDataResult<Person>> GetRemotePerson(bool showLoading = false);

    /// <summary>
    /// Returns an outcome type, not a number, so the count itself does not come back through this
    /// return value.
    /// </summary>
    Task<RemoteDataResultTypes> GetUnreadNotificationsCount();

    Task<RemoteDataResultTypes> GetRemotePersonNotifications(bool showLoading = false);

    Task<RemoteDataResultTypes> GetAllRemotePersonNotifications(bool showLoading = false);

    Task<IList<PersonNotificationView>> GetLocalPersonNotificationsView();

    Task<IList<PersonNotificationView>> GetLocalRecentPersonNotificationsView();

    Task<RemoteDataResult<PersonPointView>> GetRemotePersonPoints();

    Task<RemoteDataResult<PersonPeriodPointSummaryView>> GetRemotePointsSummary();

    Task<RemoteDataResult<SchoolDiscountView>> GetRemotePersonDiscounts();

    Task<RemoteDataResult<LeaderboardView>> GetRemoteLeaderboard();

    Task<RemoteDataResult<LeaderboardView>> GetRemoteGradeLeaderboard();

    Task<RemoteDataResult<LeaderboardView>> GetRemoteGroupLeaderboard();

    Task<RemoteDataResult<LeaderboardView>> GetRemoteHouseLeaderboard();

    Task<RemoteDataResult<PersonRewardEligibilityView>> GetRemoteRewards();

    /// <summary>
    /// Redeem and sign-up calls such as this one return RemoteDataResult&lt;string&gt; rather than
    /// an outcome alone, so a string comes back with the result.
    /// </summary>
    Task<RemoteDataResult<string>> RedeemReward(PersonRewardEligibilityView reward);

    Task<RemoteDataResult<PersonRewardRedemptionView>> GetRemoteRedemptions();

    Task<RemoteDataResultTypes> CancelRewardRedemption(PersonRewardRedemptionView redemption);

    Task<RemoteDataResult<ClassView>> GetRemoteClasses();

    Task<RemoteDataResult<GroupDisplayView>> GetRemoteGroups();

    Task<RemoteDataResult<GroupDisplayView>> GetRemoteHouses();

    Task<RemoteDataResult<ActivityView>> GetRemoteActivities();

    Task<RemoteDataResult<ActivitySignUpView>> GetRemoteActivitySignUps();

    Task<RemoteDataResult<ActivitySignUpView>> GetRemoteActivitySignUp(string activityCode);

    Task<RemoteDataResult<string>> ActivitySignUp(int activityId);

    Task<RemoteDataResultTypes> CancelActivitySignUp(int signUpId);

    Task<RemoteDataResult<EventAttendeeSummaryView>> GetRemoteEventSummary();

    Task<RemoteDataResult<EventAttendeeView>> GetRemoteEventAttendance(string eventCode);

    Task<RemoteDataResult<TicketView>> GetRemoteTickets();

    Task<RemoteDataResult<BehaviorOccurrenceSummaryView>> GetRemoteBehaviorsSummary();

    /// <summary>
    /// Takes a summary item, such as one from GetRemoteBehaviorsSummary, rather than a code or id.
    /// </summary>
    Task<RemoteDataResult<BehaviorOccurrenceView>> GetRemoteBehaviorsDetail(BehaviorOccurrenceSummaryView summary);

    Task<RemoteDataResult<InterventionAttendeeSummaryView>> GetRemoteInterventionSummary();

    Task<RemoteDataResult<InterventionAttendeeView>> GetRemoteInterventionAttendance(string interventionCode);

    Task<RemoteDataResult<InterventionSignUpView>> GetRemoteInterventionUpcomingPersonSignUps();

    Task<RemoteDataResult<InterventionUpcomingSignUpView>> GetRemoteUpcomingInterventionSignUp();
    
    Task<RemoteDataResult<InterventionPersonSignUpDateView>> GetRemoteInterventionPersonSignUpDate(DateTime date);

    Task<RemoteDataResult<InterventionView>> GetRemoteInterventionSignUps();

    Task<RemoteDataResult<InterventionSignUpView>> GetRemoteInterventionSignUpDates(string interventionCode);

    /// <summary>
    /// The date is nullable, so a sign-up can be requested with no date given.
    /// </summary>
    Task<RemoteDataResult<string>> InterventionSignUp(string interventionCode,
        DateTime? date);

    Task<RemoteDataResultTypes> CancelInterventionSignUp(int signUpId);

    Task<RemoteDataResult<FlexSessionAttendeeSummaryView>> GetRemoteFlexSessionSummary();

    Task<RemoteDataResult<FlexSessionAttendeeView>> GetRemoteFlexSessionAttendance(string sessionCode);

    Task<RemoteDataResult<FlexSessionPersonSignUpView>> GetRemoteFlexSesionUpcomingPersonSignUps();

    Task<RemoteDataResult<FlexSessionPersonSignUpDateView>> GetFlexSessionUpcomingPersonSignUpDate(DateTime date);

    Task<RemoteDataResult<FlexSessionUpcomingSignUpDateView>> GetRemoteUpcomingFlexSessionSignUp();

    /// <summary>
    /// The bool arrives wrapped in RemoteDataResult, so callers read it through the wrapper rather
    /// than directly.
    /// </summary>
    Task<RemoteDataResult<bool>> CanSignUp();

    /// <summary>
    /// New sign-ups take a FlexSessionPersonSignUpDateView, while FlexSessionReplaceSignUp takes a
    /// FlexSessionEditSignUpView.
    /// </summary>
    Task<RemoteDataResult<string>> FlexSessionSignUp(FlexSessionPersonSignUpDateView signUp);

    Task<RemoteDataResult<string>> FlexSessionReplaceSignUp(FlexSessionEditSignUpView signUp);

    Task<RemoteDataResultTypes> CancelFlexSessionSignUp(int id);

    Task<RemoteDataResult<SurveyInvitationView>> GetRemoteSurveyInvitations();

    Task<RemoteDataResult<PollInvitationView>> GetRemotePollInvitations();

    Task<RemoteDataResult<SaleItemView>> GetRemoteSaleItems();

    Task<RemoteDataResult<HallPassView>> GetRemoteHallPassesForSelection();

    Task<RemoteDataResult<PersonHallPassView>> GetRemotePersonHallPass();

    Task<RemoteDataResult<PersonHallPassView>> GetRemoteCompletedPersonHallPasses();

    Task<RemoteDataResult<PersonHallPassView>> GetRemoteUpcomingPersonHallPasses();

    /// <summary>
    /// There are three entry points: by hall pass code, by QR code, or by both; all return
    /// AddPersonHallPassResults rather than a RemoteDataResult.
    /// </summary>
    Task<AddPersonHallPassResults> AddPersonHallPass(string hallPassCode);

    Task<AddPersonHallPassResults> AddQrCodePersonHallPass(string qrCode);

    Task<AddPersonHallPassResults> AddPersonHallPass(string hallPassCode, string qrCode);

    Task<RemoteDataResultTypes> ClosePersonHallPass(int id);

    Task<RemoteDataResult<HealthCheckCompletion>> GetRemoteHealthCheck();
}
