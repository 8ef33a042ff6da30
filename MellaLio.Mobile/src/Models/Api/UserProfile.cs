/*
 * A user's id and names, with display forms derived from them on each read.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models.Api;

public class UserProfile
{
    public int Id { get; set; }

    public string LastName { get; set; }

    public string FirstName { get; set; }

    public bool HasLastName
    {
        get { return LastName.IsNotNullOrEmpty(); }
    }

    public bool HasFirstName
    {
        get { return FirstName.IsNotNullOrEmpty(); }
    }

    /// <summary>
    /// Always joins the names with one space, so a missing first name leaves a leading space: a
    /// null FirstName and the LastName Lee give " Lee".
    /// </summary>
    public string FullName
    {
        get { return $"{FirstName} {LastName}"; }
    }

    public string LastNameFirstInitial
    {
        get
        {
            // Both names must be present, and the HasFirstName check keeps Substring(0, 1) from
            // running on an empty string. Ann and Lee give "Lee, A"; otherwise LastName is
            // returned as is, possibly null.
            if (HasLastName && HasFirstName)
            {
                return $"{LastName}, {FirstName.Substring(0, 1)}";
            }
            else
            {
                return LastName;
            }
        }
    }

    public string FirstInitialLastName
    {
        get
        {
            // Same rule as LastNameFirstInitial: Ann and Lee give "A. Lee", and a missing first
            // name falls back to LastName alone.
            if (HasLastName && HasFirstName)
            {
                return $"{FirstName.Substring(0, 1)}. {LastName}";
            }
            else
            {
                return LastName;
            }
        }
    }
}
