/*
 * A notification for a person: its type, title and message, the profile that created it and when,
 * with no behaviour of its own.
 */
using AutoMapper;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models.Api;

public class PersonNotification
{
    public int Id { get; set; }

    public NotificationTypes Type { get; set; }

    public string Title { get; set; }

    public string Message { get; set; }

    public UserProfile CreatedUserProfile { get; set; }

    public DateTime CreatedDate { get; set; }
}
