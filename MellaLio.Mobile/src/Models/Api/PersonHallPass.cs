using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A hall pass taken by the person. ExpirationDate is in UTC; ClosedDate stays null while the pass
/// is open. A request to add one is answered with the pass and its AddResult.
/// </summary>
public class PersonHallPass
{
    public PersonHallPass()
    {
    }

    /// <summary>
    /// The body of a new pass: the hall pass by code.
    /// </summary>
    public PersonHallPass(string hallPassCode)
    {
        HallPass = new HallPass { Code = hallPassCode };
    }

    /// <summary>
    /// As above, with the scanned QR code by code.
    /// </summary>
    public PersonHallPass(string hallPassCode, string qrCode) : this(hallPassCode)
    {
        HallPassQrCode = new HallPassQrCode { Code = qrCode };
    }

    public int Id { get; set; }

    public HallPass HallPass { get; set; }

    public HallPassQrCode HallPassQrCode { get; set; }

    public string ActiveColorCode { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public DateTime ExpirationDate { get; set; }

    public DateTime? ClosedDate { get; set; }

    public UserProfile CreatedUserProfile { get; set; }

    public AddPersonHallPassResults AddResult { get; set; }
}

/// <summary>
/// A QR code posted at a place, scanned to take or close a hall pass there.
/// </summary>
public class HallPassQrCode
{
    public string Code { get; set; }

    public string Name { get; set; }
}
