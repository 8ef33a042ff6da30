/*
 * Builds the AutoMapper configuration that turns API and DTO model objects into the app's view
 * models. Each call returns a new MapperConfiguration holding one-way maps from a source type to a
 * view type. Almost every map relies on AutoMapper's conventions, which copy members with matching
 * names and flatten nested members such as GradeLevel.Name into GradeLevelName. Only two maps add
 * explicit member rules.
 */
using AutoMapper;

namespace MellaLio.Mobile
{ 
    public class Bootstrapper
    {
        /// <summary>
        /// Destination members with no matching source member are left at their defaults, because
        /// nothing here validates the configuration. So renaming a property on one side silently
        /// stops it being copied.
        /// </summary>
        public MapperConfiguration Automapper() =>

            new(cfg =>
            {
                // The source and destination share the short name OtpResponse, so both are written
                // with their namespaces to tell them apart.
                cfg.CreateMap<Models.Api.OtpResponse, Models.OtpResponse>();
                cfg.CreateMap<Models.SurveyInvitationDto, Models.SurveyInvitationView>();
                cfg.CreateMap<Models.PollInvitationDto, Models.PollInvitationView>();

                // Person List - Attendee
                cfg.CreateMap<Models.AttendeeDto, Models.Attendee>();

                // Teacher Healthcheck Completion
                cfg.CreateMap<Models.HealthCheckCompletionDto, Models.HealthCheckCompletion>();

                // Child types such as ActivitySignUpItem get their own maps, so AutoMapper can
                // convert members of those types, or collections of them, when they are nested
                // inside a mapped parent.
                cfg.CreateMap<Models.Api.Activity, Models.ActivityView>();
                cfg.CreateMap<Models.Api.ActivitySignUp, Models.ActivitySignUpView>();
                cfg.CreateMap<Models.Api.ActivitySignUpItem, Models.ActivitySignUpItemView>();

                cfg.CreateMap<Models.Api.ActivityType, Models.ActivityTypeView>();

                cfg.CreateMap<Models.Api.BehaviorOccurrence, Models.BehaviorOccurrenceView>();
                cfg.CreateMap<Models.Api.BehaviorOccurrenceSummary, Models.BehaviorOccurrenceSummaryView>();
                cfg.CreateMap<Models.Api.Contact, Models.ContactView>();
                cfg.CreateMap<Models.Api.Class, Models.ClassView>();
                cfg.CreateMap<Models.Api.Country, Models.CountryView>();
                cfg.CreateMap<Models.Api.DataSource, Models.DataSourceView>();

                cfg.CreateMap<Models.Api.Event, Models.EventView>();

                cfg.CreateMap<Models.Api.EventAttendeeSummary, Models.EventAttendeeSummaryView>();
                cfg.CreateMap<Models.Api.EventAttendee, Models.EventAttendeeView>();
                // Each flex-session API type maps to a view of the same base name, so the
                // member-name conventions can carry fields across without extra rules.
                cfg.CreateMap<Models.Api.FlexTrackSessionDate, Models.FlexTrackSessionDateView>();
                cfg.CreateMap<Models.Api.FlexSessionSignUp, Models.FlexSessionSignUpView>();
                cfg.CreateMap<Models.Api.FlexScheduleSignUpTime, Models.FlexScheduleSignUpTimeView>();
                cfg.CreateMap<Models.Api.FlexSessionPersonSignUp, Models.FlexSessionPersonSignUpView>();
                cfg.CreateMap<Models.Api.FlexSessionPersonSignUpDate, Models.FlexSessionPersonSignUpDateView>();
                cfg.CreateMap<Models.Api.FlexSessionUpcomingSignUpDate, Models.FlexSessionUpcomingSignUpDateView>();
                cfg.CreateMap<Models.Api.FlexSessionAttendee, Models.FlexSessionAttendeeView>();
                cfg.CreateMap<Models.Api.FlexSessionAttendeeSummary, Models.FlexSessionAttendeeSummaryView>();
                // GroupSummary and HouseSummary both map to GroupDisplayView. This lets group and
                // house data be shown through the same view type.
                cfg.CreateMap<Models.Api.GroupSummary, Models.GroupDisplayView>();

                cfg.CreateMap<Models.Api.HallPass, Models.HallPassView>();
                // HouseSummary has HouseName rather than Name, so the convention would leave Name
                // empty. This rule copies HouseName into it.
                cfg.CreateMap<Models.Api.HouseSummary, Models.GroupDisplayView>()
                    .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.HouseName));

                cfg.CreateMap<Models.Api.Intervention, Models.InterventionView>();

                // Intervention types follow the same pattern as the flex-session types, with one
                // map for each nested sign-up and attendee shape.
                cfg.CreateMap<Models.Api.InterventionAttendeeSummary, Models.InterventionAttendeeSummaryView>();
                cfg.CreateMap<Models.Api.InterventionAttendee, Models.InterventionAttendeeView>();
                cfg.CreateMap<Models.Api.InterventionPersonSignUpDate, Models.InterventionPersonSignUpDateView>();
                cfg.CreateMap<Models.Api.InterventionUpcomingSignUp, Models.InterventionUpcomingSignUpView>();
                cfg.CreateMap<Models.Api.InterventionSignUpTime, Models.InterventionSignUpTimeView>();
                cfg.CreateMap<Models.Api.InterventionSignUp, Models.InterventionSignUpView>();
                cfg.CreateMap<Models.Api.InterventionSignUpItem, Models.InterventionSignUpItemView>();

                cfg.CreateMap<Models.Api.InterventionType, Models.InterventionTypeView>();

                cfg.CreateMap<Models.Api.Leaderboard, Models.LeaderboardView>();

                cfg.CreateMap<Models.Api.PersonHallPass, Models.PersonHallPassView>();

                // PersonItem and Models.Person both map to PersonView. On this route
                // GradeLevelName comes from GradeLevel.Name, and AutoMapper evaluates MapFrom
                // expressions null-safely, so a null GradeLevel leaves GradeLevelName at its
                // default instead of throwing.
                cfg.CreateMap<Models.Api.PersonItem, Models.PersonView>()
                    .ForMember(dest => dest.GradeLevelName, opt => opt.MapFrom(src => src.GradeLevel.Name));

                cfg.CreateMap<Models.Api.PersonPoint, Models.PersonPointView>();
                cfg.CreateMap<Models.Api.PersonPeriodPointSummary, Models.PersonPeriodPointSummaryView>();
                cfg.CreateMap<Models.Api.PersonRewardEligibility, Models.PersonRewardEligibilityView>();
                cfg.CreateMap<Models.Api.PersonRewardRedemption, Models.PersonRewardRedemptionView>();

                cfg.CreateMap<Models.Api.SaleItem, Models.SaleItemView>();
                cfg.CreateMap<Models.Api.SaleItemOption, Models.SaleItemOptionView>();
                cfg.CreateMap<Models.Api.SchoolBeacon, Models.SchoolBeaconView>();
                cfg.CreateMap<Models.Api.SchoolDiscount, Models.SchoolDiscountView>();

                // event registration v2
                cfg.CreateMap<Models.Api.SchoolRegistration, Models.SchoolRegistrationView>();

                cfg.CreateMap<Models.Api.SchoolYear, Models.SchoolYearView>();

                cfg.CreateMap<Models.Api.State, Models.StateView>();

                cfg.CreateMap<Models.Api.Ticket, Models.TicketView>();

                // new style db driven menus
                cfg.CreateMap<Models.AppConfiguration, Models.AppConfigurationView>();
                cfg.CreateMap<Models.AppMenuItem, Models.AppMenuItemView>();
                // The names differ here, with AvailableEvent becoming AvailableCheckInView, but
                // the mapping still matches members by name only.
                cfg.CreateMap<Models.AvailableEvent, Models.AvailableCheckInView>();

                cfg.CreateMap<Models.Emergency, Models.EmergencyView>();

                // This map has no member rules, so PersonView gets only the members that
                // Models.Person matches by name or by flattening.
                cfg.CreateMap<Models.Person, Models.PersonView>()
                ;

                cfg.CreateMap<Models.PersonBadge, Models.PersonBadgeView>();
                cfg.CreateMap<Models.PersonNotification, Models.PersonNotificationView>();
                cfg.CreateMap<Models.SchoolNews, Models.SchoolNewsView>();

            });
    }
}
