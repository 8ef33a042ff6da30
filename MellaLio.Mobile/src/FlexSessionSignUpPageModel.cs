/*
 * Backs a page for one flex-session sign-up that lets the user sign up, cancel, replace, open the
 * location in a map app or open the session link. Init casts the passed
 * FlexSessionPersonSignUpView into SignUp and derives CanSignUp, CanCancelSignUp and
 * CanReplaceSignUp from it once. The sign-up and cancel commands open confirmation popups carrying
 * a FlexSessionEditSignUpView. ReverseInit reshows an Alert, turns a signed-up edit view into a
 * cancel or a replace, and closes the page for any other data. Cancelling goes through the person
 * service, while replacing navigates to FlexSessionSignUpReplacePageModel with the sign-up date,
 * Id and track code.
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

public class FlexSessionSignUpPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    /// <summary>
    /// Used by CancelSignUp for the remote cancel call; assigned only in the constructor.
    /// </summary>
    private readonly IPersonService _personService;

    #region Properties
    private string title;
    public string PageTitle
    {
        get => title;
        set
        {
            if (string.Equals(title, value, StringComparison.Ordinal))
            {
                return;
            }

            title = value;

            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Non-null from the start so bindings and commands can read it before Init runs.
    /// </summary>
    private FlexSessionPersonSignUpView signUp = new();
    public FlexSessionPersonSignUpView SignUp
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

    private bool validSignUpTime;
    public bool ValidSignUpTime
    {
        get => validSignUpTime;
        set
        {
            if (validSignUpTime == value)
            {
                return;
            }

            validSignUpTime = value;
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

    public override void ViewIsAppearing()
    {
        base.ViewIsAppearing();
    }

    /// <summary>
    /// Flags are computed once from the passed view and are not refreshed when SignUp is
    /// reassigned. Cancel needs SessionTrackAllowSelfSignUpCancel true and replace needs it false,
    /// with all other conditions shared, so at most one is true. Example: signed up, IsLocked
    /// false, Type not SelfSignUp but AllowCancel true, and the track flag false gives
    /// CanReplaceSignUp true and CanCancelSignUp false; with IsLocked true, both are false.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData != null)
        {
            // Direct cast: non-null data of any other type throws InvalidCastException.
            SignUp = (FlexSessionPersonSignUpView)initData;
            CanSignUp = SignUp.IsNotSignedUp;
            CanCancelSignUp = SignUp.IsSignedUp && !SignUp.IsLocked && SignUp.SessionTrackAllowSelfSignUpCancel && (SignUp.Type == FlexSessionSignUpTypes.SelfSignUp || SignUp.AllowCancel);
            CanReplaceSignUp = SignUp.IsSignedUp && !SignUp.IsLocked && !SignUp.SessionTrackAllowSelfSignUpCancel && (SignUp.Type == FlexSessionSignUpTypes.SelfSignUp || SignUp.AllowCancel);

            return;
        }

        // Null data gives a blank view and leaves the flags at their previous values, which are
        // false on a new instance.
        SignUp = new FlexSessionPersonSignUpView();
    }

    /// <summary>
    /// The checks run in order: Alert, then FlexSessionEditSignUpView, then anything else,
    /// including null, which pops this page.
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
            // Only a signed-up view triggers work here. Since CanCancelSignUp and CanReplaceSignUp
            // cannot both be true, at most one of the two calls runs, and with neither set nothing
            // happens. A view whose IsSignedUp is false is ignored, so this page model never sends
            // a sign-up request.
            if (editSignUp.IsSignedUp)
            {
                if (CanCancelSignUp)
                {
                    await CancelSignUp();
                }

                if (CanReplaceSignUp)
                {
                    await ReplaceSignUp();
                }
            }

            return;
        }

        CoreMethods.PopPageModel(this);
    }

    /// <summary>
    /// Cancels by SignUp.Id. Success pops the page; any other response leaves it open and shows the
    /// not-cancelled alert.
    /// </summary>
    private async Task CancelSignUp()
    {
        // The pattern parses as (not Internet) or Local, so only NetworkAccess.Internet continues;
        // every other state shows the no-internet alert before the busy flag is set.
        if (Connectivity.NetworkAccess is not NetworkAccess.Internet or NetworkAccess.Local)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            return;
        }

        CurrentPage.IsBusy = true;
        RemoteDataResultTypes response = await _personService.CancelFlexSessionSignUp(SignUp.Id);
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

    /// <summary>
    /// Makes no service call: after the same connectivity check it pushes the replace page, so
    /// IsBusy is set only around building the view and starting navigation.
    /// </summary>
    private async Task ReplaceSignUp()
    {
        if (Connectivity.NetworkAccess is not NetworkAccess.Internet or NetworkAccess.Local)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            return;
        }

        CurrentPage.IsBusy = true;
        // Like ReplaceCommand, this path passes the sign-up date, Id and the track code.
        var signUpView = new FlexSessionSignUpView(SignUp.SignUpDate, SignUp.Id);
        signUpView.SessionTrackCode = SignUp.SessionTrackCode;
        CoreMethods.PushPageModel<FlexSessionSignUpReplacePageModel>(signUpView);
        CurrentPage.IsBusy = false;
    }

    #region Commands
    /// <summary>
    /// All commands are created once here. Each lambda reads SignUp when invoked, so it sees the
    /// view that Init assigned.
    /// </summary>
    public FlexSessionSignUpPageModel(IRegistrationService registrationService, IPersonService personService)
    {
        _registrationService = registrationService;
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
        LinkCommand = new Command(async () =>
        {
            // new Uri throws for a null or relative SessionLink before the browser is opened.
            await Browser.OpenAsync(new Uri(SignUp.SessionLink));
        });
        SignUpCommand = new Command(async () =>
        {
            // Passes this page model and a FlexSessionEditSignUpView snapshot of the name, Id,
            // track sign-up option and signed-up state; ReverseInit acts on such a view when one
            // comes back, but only when it is signed up.
            await CoreMethods.PushPopupPageModel<ConfirmFlexSessionSignUpPageModel>(this, new FlexSessionEditSignUpView(SignUp.SessionName, SignUp.Id, SignUp.SessionTrackSignUpOption, SignUp.IsSignedUp));
        });
        CancelCommand = new Command(async () =>
        {
            await CoreMethods.PushPopupPageModel<CancelFlexSessionSignUpPageModel>(this, new FlexSessionEditSignUpView(SignUp.SessionName, SignUp.Id, SignUp.SessionTrackSignUpOption, SignUp.IsSignedUp));
        });
        // Opens the replace page directly with no confirmation popup; it builds the same
        // FlexSessionSignUpView as ReplaceSignUp but skips the connectivity check and the busy
        // flag.
        ReplaceCommand = new Command(() =>
        {
            var signUpView = new FlexSessionSignUpView(SignUp.SignUpDate, SignUp.Id);
            signUpView.SessionTrackCode = SignUp.SessionTrackCode;
            CoreMethods.PushPageModel<FlexSessionSignUpReplacePageModel>(signUpView);
        });
    }

    /// <summary>
    /// Command setters follow the same guard-then-notify pattern; the protected setter limits
    /// assignment to this class and its subclasses.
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
