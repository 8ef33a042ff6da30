/*
 * Lists the check-ins stored on this device for the current school, and reloads them each time the
 * view appears.
 */
using System.Collections.ObjectModel;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class CheckInHistoryPageModel : BasePageModel
{
    #region Services

    private readonly ICheckInService _checkInService;

    #endregion

    public CheckInHistoryPageModel(ICheckInService checkInService)
    {
        _checkInService = checkInService;
    }

    #region Methods

    private async Task DisplayCheckIns()
    {
        var checkIns = await _checkInService.GetCheckIns(Settings.SchoolCode);

        // When there are no check-ins, a single placeholder entry stands in for an empty list.
        if (checkIns.Any())
        {
            CheckIns = new ObservableCollection<CheckInItemView>(checkIns);
        }
        else
        {
            CheckIns = new ObservableCollection<CheckInItemView>(new List<CheckInItemView> { new("None on this device") });
        }
    }

	#endregion

    #region Overridden Methods

    /// <summary>
    /// The base call sets HasAppeared first, and then the list reloads inside an async void hook
    /// that its caller does not await.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        base.ViewIsAppearing();

        await DisplayCheckIns();
    }

	#endregion

	#region Properties

	public ObservableCollection<CheckInItemView> CheckIns { get; set; }

	#endregion
}
