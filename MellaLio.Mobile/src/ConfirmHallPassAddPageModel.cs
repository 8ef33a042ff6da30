/*
 * Popup page model that takes a hall pass through Init and closes with that pass as its result
 * when Add runs, or with null when Cancel runs, so the caller can tell confirmation from
 * cancellation by the returned value.
 */
using System.Windows.Input;

namespace MellaLio.Mobile;

public class ConfirmHallPassAddPageModel : BasePageModel
{
    private Models.PersonHallPassView _newHallPass;
    private ICommand _addCommand;
    private ICommand _cancelCommand;

    public ConfirmHallPassAddPageModel()
    {
        AddCommand = new Command(async () =>
        {
            // Hands back whatever NewHallPass holds now, which stays null if Init never set it.
            await CoreMethods.PopPopupPageModel(this, NewHallPass, true);
        });

        CancelCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(this, null, true);
        });
    }

    public Models.PersonHallPassView NewHallPass
    {
        get => _newHallPass;
        set
        {
            // Equal values return early so bound views get no redundant change notification.
            if (object.Equals(_newHallPass, value))
                return;

            _newHallPass = value;
            NotifyPropertyChanged();
        }
    }

    public override async void Init(object initData)
    {
        base.Init(initData);

        if (initData is not null)
        {
            // The cast throws InvalidCastException if initData is some other type.
            NewHallPass = (Models.PersonHallPassView)initData;
        }
        else
        {
            // With nothing to confirm, the popup closes itself right away.
            await CoreMethods.PopPopupPageModel(true);
        }
    }

    public ICommand AddCommand
    {
        get => _addCommand;
        set
        {
            // Same equality guard as NewHallPass.
            if (object.Equals(_addCommand, value))
                return;

            _addCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand CancelCommand
    {
        get => _cancelCommand;
        set
        {
            if (object.Equals(_cancelCommand, value))
                return;

            _cancelCommand = value;
            NotifyPropertyChanged();
        }
    }
}
