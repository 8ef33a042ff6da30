/*
 * Carries the choice made while editing a flex session sign-up. It records whether the user is
 * signed up, the session and date, the sign-up id, the id of a sign-up this one replaces if any,
 * and the sign-up option.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models;

public class FlexSessionEditSignUpView
{
    public FlexSessionEditSignUpView() { }
    /// <summary>
    /// Fills only name, id, option and the signed-up flag. SessionCode, Date and ReplaceSignUpId
    /// stay at their defaults.
    /// </summary>
    public FlexSessionEditSignUpView(string name, int id, SignUpOptions options, bool isSignedUp)
    {
        SessionName = name;
        SignUpId = id;
        SignUpOption = options;
        IsSignedUp = isSignedUp;
    }

    public bool IsSignedUp { get; set; }
    public string SessionName { get; set; }
    public string SessionCode { get; set; }
    public DateTime Date { get; set; }
    public int SignUpId { get; set; }
    public int? ReplaceSignUpId { get; set; }
    public SignUpOptions SignUpOption { get; set; }
}
