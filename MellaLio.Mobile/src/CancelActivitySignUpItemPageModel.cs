/*
 * Backs a popup that shows one activity sign-up: the cancel command pops the popup, passing this
 * model and the sign-up to the pop call, while the close command pops it passing only the flag.
 * The sign-up arrives through Init, and each property notifies only on a real change.
 */
using System.Windows.Input;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public class CancelActivitySignUpItemPageModel : BasePageModel
{
    private ActivitySignUpItemView? _signUp;
    private ICommand? _cancelCommand;
    private ICommand? _closeCommand;

    public CancelActivitySignUpItemPageModel()
    {
        // Both commands are built here, before Init runs, and read SignUp only when executed.
        CancelCommand = new Command(async () => await CoreMethods.PopPopupPageModel(this, SignUp, true));
        CloseCommand = new Command(async () => await CoreMethods.PopPopupPageModel(true));
    }

    public ActivitySignUpItemView? SignUp
    {
        get => _signUp;
        set
        {
            if (Equals(_signUp, value))
            {
                return;
            }

            _signUp = value;
            NotifyPropertyChanged();
        }
    }

    public override async void Init(object initData)
    {
        base.Init(initData);
        // Without data the popup closes itself at once; data of another type makes the cast throw.
        if (initData != null)
        {
            SignUp = (ActivitySignUpItemView)initData;
        }
        else
        {
            await CoreMethods.PopPopupPageModel(true);
        }
    }

    public ICommand? CancelCommand
    {
        get => _cancelCommand;
        set
        {
            if (Equals(_cancelCommand, value))
            {
                return;
            }

            _cancelCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand? CloseCommand
    {
        get => _closeCommand;
        set
        {
            if (Equals(_closeCommand, value))
            {
                return;
            }

            _closeCommand = value;
            NotifyPropertyChanged();
        }
    }
}
