using System.Windows.Input;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

/// <summary>
/// Represents the HallPassScanPageModel
/// </summary>
public class HallPassScanPageModel : BasePageModel
{
    #region global methods

    /// <summary>
    /// Add hall pass
    /// </summary>
    /// <param name="qrCode">The QR Code</param>
    private async Task AddHallPass(string qrCode)
    {
        // Any exception from the service call or a popup ends up as the general error popup
        // instead of leaving this method.
        try
        {
            // add new hall pass
            var result = await _personService.AddQrCodePersonHallPass(qrCode);
            switch (result)
            {
                // Both Added and Closed count as done, so only these two close the scan page.
                case AddPersonHallPassResults.Added:
                case AddPersonHallPassResults.Closed:
                    // The pop is queued on the main thread and not awaited, so this method returns
                    // before the page is removed.
                    MainThread.BeginInvokeOnMainThread(() =>
                        {
                            // pop page
                            CoreMethods.PopPageModel(true);
                        }
                    );
                    break;
                // These three results share one message, so the student cannot tell disabled,
                // at-limit and blackout apart.
                case AddPersonHallPassResults.Disabled:
                case AddPersonHallPassResults.AtLimit:
                case AddPersonHallPassResults.Blackout:
                    // hall passes not available
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.HallPassNotAvailable());
                    break;
                case AddPersonHallPassResults.HasExisting:
                    // existing hall pass with the same name
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.ExistingHallPass());
                    break;
                case AddPersonHallPassResults.AtIndividualLimit:
                    // hall pass at individual limit
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.HallPassIndividualLimit());
                    break;
                case AddPersonHallPassResults.Restricted:
                    // hall pass has a restriction
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.HallPassRestriction());
                    break;
                case AddPersonHallPassResults.NotEligible:
                    // person not eligible
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.HallPassNotEligible());
                    break;
                case AddPersonHallPassResults.Cooldown:
                    // hall pass on cool down
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.HallPassCoolDown());
                    break;
                case AddPersonHallPassResults.Error:
                // Error and any result value not listed above fall here, so a new result type
                // shows the general message until it gets its own case.
                default:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.GeneralError());
                    break;
            }
        }
        catch (Exception)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.GeneralError());
        }
    }

    #endregion

    #region personalization

    private CancellationTokenSource? cts;

    #endregion

    #region constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public HallPassScanPageModel(IPersonService personService,
        ILoggingService loggingService)
    {
        // services
        _personService = personService;
        _loggingService = loggingService;
        // set commands
        ScanResultCommand = new Command(async () =>
        {
            // check if page busy return
            if (CurrentPage.IsBusy)
                return;
            // The scanner is stopped before the request so it stops producing results while the
            // pass is being requested.
            try
            {
                // stop scanner
                IsScanning = false;
                // set busy
                CurrentPage.IsBusy = true;
                // check for internet access
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    // Returning here still runs the finally block, so the busy flag is cleared.
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.NoInternet());
                    return;
                }

                // A null or empty result never reaches the service and shows the general error.
                if (!string.IsNullOrEmpty(ScanResult))
                {
                    // add hall pass with the scan result
                    await AddHallPass(ScanResult);
                }
                else
                {
                    // scan result empty, display the error
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.GeneralError());
                }
            }
            catch (Exception)
            {
                // do nothing
            }
            finally
            {
                // set not busy
                CurrentPage.IsBusy = false;
            }
        });
    }

    #endregion

    #region methods

    /// <summary>
    /// View is disappearing
    /// </summary>
    public override void ViewIsDisappearing()
    {
        // With no token source, or one already cancelled, this does nothing.
        if (cts != null && !cts.IsCancellationRequested)
            cts.Cancel();

        base.ViewIsDisappearing();
    }

    /// <summary>
    /// On reverse init
    /// </summary>
    /// <param name="data">Data</param>
    public override void ReverseInit(object data)
    {
        // just pop the scanned page
        CoreMethods.PopPageModel(this);
    }

    #endregion

    #region bindable properties

    /// <summary>
    /// Backing field for property IsScanning
    /// </summary>
    private bool _isScanning;

    /// <summary>
    /// Is Scanning
    /// </summary>
    public bool IsScanning
    {
        get => _isScanning;
        set
        {
            if (_isScanning == value)
                return;

            _isScanning = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Backing field for property ScanResult
    /// </summary>
    private string _scanResult;

    /// <summary>
    /// Scan Result
    /// </summary>
    public string ScanResult
    {
        get => _scanResult;
        set
        {
            // Scanning the same text again raises no change notification, but the command reads
            // the stored value, so a repeat scan is still submitted.
            if (string.Equals(_scanResult, value, StringComparison.Ordinal))
                return;

            _scanResult = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Backing field for property ScanResultCommand
    /// </summary>
    private ICommand _scanResultCommand;

    /// <summary>
    /// Scan Result Command
    /// </summary>
    public ICommand ScanResultCommand
    {
        get => _scanResultCommand;
        protected set
        {
            if (Equals(_scanResultCommand, value))
                return;

            _scanResultCommand = value;
            NotifyPropertyChanged();
        }
    }

    #endregion

    #region private

    private readonly IPersonService _personService;
    private readonly ILoggingService _loggingService;

    #endregion
}
