/*
 * Backs a page that shows one dated flex-session sign-up and lets the user sign up, cancel,
 * replace, open the location in a map app or open the session link. Init copies the passed
 * FlexSessionPersonSignUpDateView into SignUp and derives the CanSignUp, CanCancelSignUp and
 * CanReplaceSignUp flags from it once. The sign-up and cancel commands open confirmation popups
 * with a FlexSessionEditSignUpView. ReverseInit handles what comes back: an Alert is reshown, an
 * edit view leads to AddSignUp or CancelSignUp, and any other data closes the page. Both service
 * paths check connectivity, set the page's busy flag around the call and close the page on
 * success.
 */
using System.Windows.Input;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Networking;
using Application = Microsoft.Maui.Controls.Application;

namespace MellaLio.Mobile;

public class FlexSessionSignUpDatePageModel : BasePageModel
{
    /// <summary>
    /// Used by AddSignUp and CancelSignUp for the remote sign-up calls; assigned only in the
    /// constructor.
    /// </summary>
    private readonly IPersonService _personService;

    #region Properties
    private string title;
    public string PageTitle
    {
        get => title;
        set
        {
            // Ordinal comparison means a title that differs only in case still counts as a change
            // and raises PropertyChanged, while an equal value raises nothing.
            if (string.Equals(title, value, StringComparison.Ordinal))
            {
                return;
            }

            title = value;

            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Starts as an empty view so bindings and commands have an object to read before Init runs.
    /// </summary>
    private FlexSessionPersonSignUpDateView signUp = new();
    public FlexSessionPersonSignUpDateView SignUp
    {
        get => signUp;
        set
        {
            // object.Equals handles null on either side; only a value it treats as different is
            // stored and announced.
            if (object.Equals(signUp, value))
            {
                return;
            }

            signUp = value;
            NotifyPropertyChanged();
        }
    }

    private bool canSignUp;
    public bool CanSignUp
    {
        get => canSignUp;
        set
        {
            if (canSignUp == value)
            {
                return;
            }

            canSignUp = value;
            NotifyPropertyChanged();
        }
    }

    private bool canCancelSignUp;
    public bool CanCancelSignUp
    {
        get => canCancelSignUp;
        set
        {
            if (canCancelSignUp == value)
            {
                return;
            }

            canCancelSignUp = value;
            NotifyPropertyChanged();
        }
    }

    private bool canReplaceSignUp;
    public bool CanReplaceSignUp
    {
        get => canReplaceSignUp;
        set
        {
            if (canReplaceSignUp == value)
            {
                return;
            }

            canReplaceSignUp = value;
            NotifyPropertyChanged();
        }
    }
    #endregion

    /// <summary>
    /// Derives the three action flags once from the passed view; they are not recomputed if SignUp
    /// is reassigned later. Cancel and replace share every condition except
    /// SessionTrackAllowSelfSignUpCancel, which must be true for cancel and false for replace, so
    /// at most one of them is true. Example: signed up, not locked, type SelfSignUp and a track
    /// that allows self cancel gives CanCancelSignUp true and CanReplaceSignUp false; the same case
    /// with the track flag false swaps them.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData != null)
        {
            // Direct cast: non-null initData of any other type throws InvalidCastException.
            SignUp = (FlexSessionPersonSignUpDateView)initData;
            CanSignUp = SignUp.IsNotSignedUp;
            // A sign-up of a type other than SelfSignUp still qualifies when SignUpAllowCancel is
            // set.
            CanCancelSignUp = SignUp.IsSignedUp && !SignUp.SignUpIsLocked && SignUp.SessionTrackAllowSelfSignUpCancel && (SignUp.SignUpType == FlexSessionSignUpTypes.SelfSignUp || SignUp.SignUpAllowCancel);
            CanReplaceSignUp = SignUp.IsSignedUp && !SignUp.SignUpIsLocked && !SignUp.SessionTrackAllowSelfSignUpCancel && (SignUp.SignUpType == FlexSessionSignUpTypes.SelfSignUp || SignUp.SignUpAllowCancel);

            return;
        }

        // Without data the page gets a blank view, and the flags keep their previous values, which
        // are false on a new instance.
        SignUp = new FlexSessionPersonSignUpDateView();
    }

    /// <summary>
    /// Receives data from popups and pages pushed from here. The checks run in order: Alert, then
    /// FlexSessionEditSignUpView, then everything else, including null, which pops this page.
    /// </summary>
    public override async void ReverseInit(object data)
    {
        Alert alert = data as Alert;
        if (alert != null)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(alert);
            return;
        }

        FlexSessionEditSignUpView editSignUp = data as FlexSessionEditSignUpView;
        if (editSignUp != null)
        {
            // A signed-up edit view is treated as a cancel request, which runs only if Init
            // allowed cancelling; otherwise nothing happens and the page stays open. A view that
            // is not signed up triggers AddSignUp.
            if (editSignUp.IsSignedUp)
            {
                if (CanCancelSignUp)
                {
                    await CancelSignUp();
                }

                return;
            }
            else
            {
                await AddSignUp();
            }
            
            return;
        }

        CoreMethods.PopPageModel(this);
    }

    /// <summary>
    /// Sends SignUp to the person service and closes the page on success; on failure the error
    /// popup is built from result.Item and the page stays open.
    /// </summary>
    private async Task AddSignUp()
    {
        // The pattern reads as (not Internet) or Local, so only NetworkAccess.Internet gets past
        // this check. Every other state, Local included, shows the no-internet alert before any
        // busy flag is set or service call is made.
        if (Connectivity.NetworkAccess is not NetworkAccess.Internet or NetworkAccess.Local)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            return;
        }

        // IsBusy brackets the awaited call so the page shows its busy state while the request
        // runs.
        CurrentPage.IsBusy = true;
        RemoteDataResult<string> result = await _personService.FlexSessionSignUp(SignUp);
        CurrentPage.IsBusy = false;
        if (result.Response == RemoteDataResultTypes.Success)
        {
            CoreMethods.PopPageModel(this);
        }
        else
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotSignedUp(result.Item));
        }
    }

    /// <summary>
    /// Cancels by SignUp.SignUpId and pops the page on success; any other response leaves the page
    /// open and shows the not-cancelled alert.
    /// </summary>
    private async Task CancelSignUp()
    {
        if (Connectivity.NetworkAccess is not NetworkAccess.Internet or NetworkAccess.Local)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            return;
        }

        CurrentPage.IsBusy = true;
        RemoteDataResultTypes response = await _personService.CancelFlexSessionSignUp(SignUp.SignUpId);
        CurrentPage.IsBusy = false;
        if (response == RemoteDataResultTypes.Success)
        {
            CoreMethods.PopPageModel(this);
        }
        else
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.SignUpNotCancelled());
        }
    }
    #region Commands
    /// <summary>
    /// Builds every command once. Each lambda reads SignUp when it runs, so it uses whatever view
    /// Init set rather than the one present at construction.
    /// </summary>
    public FlexSessionSignUpDatePageModel(IPersonService personService)
    {
        _personService = personService;
        MapCommand = new Command(async () =>
            {
                // The coordinates are read before the try, so only
                // failures from Map.OpenAsync are swallowed.
                var location = new Location((double)SignUp.SessionLocationLatitude, (double)SignUp.SessionLocationLongitude);
                var options = new MapLaunchOptions { Name = SignUp.SessionLocationName };

                try
                {
                    await Map.OpenAsync(location, options);
                }
                catch (Exception ex)
                {
                    // No map application available to open;
                }
            }
        );
        // new Uri needs an absolute URI string; a null or relative SessionLink makes the
        // constructor throw before Browser.OpenAsync is reached.
        LinkCommand = new Command(async () => { await Browser.OpenAsync(new Uri(SignUp.SessionLink)); });
        SignUpCommand = new Command(async () =>
        {
            // Passes this page model to the popup along with a FlexSessionEditSignUpView snapshot
            // of the name, sign-up id, track sign-up option and signed-up state; ReverseInit acts
            // on such a view when one comes back.
            await CoreMethods.PushPopupPageModel<ConfirmFlexSessionSignUpPageModel>(this, new FlexSessionEditSignUpView(SignUp.SessionName, SignUp.SignUpId, SignUp.SessionTrackSignUpOption, SignUp.IsSignedUp));
        });
        CancelCommand = new Command(async () =>
        {
            await CoreMethods.PushPopupPageModel<CancelFlexSessionSignUpPageModel>(this, new FlexSessionEditSignUpView(SignUp.SessionName, SignUp.SignUpId, SignUp.SessionTrackSignUpOption, SignUp.IsSignedUp));
        });
        // Navigates directly with no confirmation popup: the replace page gets a
        // FlexSessionSignUpView holding the date, sign-up id and track code.
        ReplaceCommand = new Command(() =>
        {
            var signUpView = new FlexSessionSignUpView(SignUp.Date, SignUp.SignUpId);
            signUpView.SessionTrackCode = SignUp.SessionTrackCode;
            CoreMethods.PushPageModel<FlexSessionSignUpReplacePageModel>(signUpView);
        });
    }

    /// <summary>
    /// Command properties use the same guarded setter as the data properties; the protected setter
    /// limits assignment to this class and its subclasses.
    /// </summary>
    private ICommand mapCommand;
    public ICommand MapCommand
    {
        get => mapCommand;
        protected set
        {
            if (object.Equals(mapCommand, value))
            {
                return;
            }

            mapCommand = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand linkCommand;
    public ICommand LinkCommand
    {
        get => linkCommand;
        protected set
        {
            if (object.Equals(linkCommand, value))
            {
                return;
            }

            linkCommand = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand signUpCommand;
    public ICommand SignUpCommand
    {
        get => signUpCommand;
        protected set
        {
            if (object.Equals(signUpCommand, value))
            {
                return;
            }

            signUpCommand = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand cancelCommand;
    public ICommand CancelCommand
    {
        get => cancelCommand;
        protected set
        {
            if (object.Equals(cancelCommand, value))
            {
                return;
            }

            cancelCommand = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand replaceCommand;
    public ICommand ReplaceCommand
    {
        get => replaceCommand;
        protected set
        {
            if (object.Equals(replaceCommand, value))
            {
                return;
            }

            replaceCommand = value;
            NotifyPropertyChanged();
        }
    }
    #endregion
}
