/*
 * In-memory alert with a title, a message and an optional link, built through one of three
 * constructors. HasLink and LinkDisplay are computed from Link on each read through helper
 * extension methods, and LinkDisplay passes a 30-character limit to Truncate.
 */
using MellaLio.Mobile.Helpers;
using SQLite;

namespace MellaLio.Mobile.Models;

public class Alert
{
    public Alert()
    {
    }

    public Alert(string title, string message)
    {
        Title = title;
        Message = message;
    }


    public Alert(string title, string message, string link)
    {
        Title = title;
        Message = message;
        Link = link;
    }

    public string? Title { get; set; }

    public string? Message { get; set; }
    
    public string? Link { get; set; }

    public bool HasLink => Link.IsNotNullOrEmpty();

    public string? LinkDisplay => Link.Truncate(30);
}
