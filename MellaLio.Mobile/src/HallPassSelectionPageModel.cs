/*
 * Backs a popup that lets the user pick one hall pass from a list handed in at Init. The list
 * arrives as a List<HallPassView> and is copied into an observable collection for binding; a null
 * list closes the popup right away. The add command closes the popup and passes back the selected
 * pass, or an error message when none is selected. Cancel closes it without passing anything back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public class HallPassSelectionPageModel : BasePageModel {
    public HallPassSelectionPageModel() {
        // Both outcomes go through the same popup-closing helper and differ only in the value
        // passed back, so the caller receives either a HallPassView or an error message.
        AddCommand = new Command(async () => {
            if (SelectedHallPass.IsNotNull()) {
                await PopupExtension.PopPopupPageModel(CoreMethods, this, SelectedHallPass, true);
            } else {
                await PopupExtension.PopPopupPageModel(CoreMethods, this, ErrorMessages.HallPassNotSelected(), true);
            }
        });
        CancelCommand = new Command(async () => { await PopupExtension.PopPopupPageModel(CoreMethods, true); });
    }

    #region Properties

    private ObservableCollection<HallPassView> hallPasses;

    public ObservableCollection<HallPassView> HallPasses {
        get => hallPasses;
        set {
            // Skips the change notification when the value is unchanged; the other setters follow
            // the same pattern.
            if (Equals(hallPasses, value)) {
                return;
            }

            hallPasses = value;
            NotifyPropertyChanged();
        }
    }


    private bool applyFocus;

    public bool ApplyFocus {
        get => applyFocus;

        set {
            // Once true, later appearances assign the same value and raise no notification unless
            // it is set back to false first.
            if (applyFocus == value) {
                return;
            }

            applyFocus = value;
            NotifyPropertyChanged();
        }
    }

    #endregion

    #region Overrides

    public override async void Init(object initData) {
        base.Init(initData);

        if (initData != null) {
            // A non-null initData that is not a List<HallPassView> throws InvalidCastException
            // here.
            HallPasses = new ObservableCollection<HallPassView>((List<HallPassView>)initData);
        } else {
            await PopupExtension.PopPopupPageModel(CoreMethods, true);
        }
    }

    public override void ViewIsAppearing() {
        ApplyFocus = true;
    }

    #endregion

    #region Commands / Backing Fields

    private HallPassView _selectedHallPass;

    public HallPassView SelectedHallPass {
        get => _selectedHallPass;

        set {
            if (Equals(_selectedHallPass, value)) {
                return;
            }

            _selectedHallPass = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand addCommand;

    public ICommand AddCommand {
        get => addCommand;
        set {
            if (Equals(addCommand, value)) {
                return;
            }

            addCommand = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand cancelCommand;

    public ICommand CancelCommand {
        get => cancelCommand;
        set {
            if (Equals(cancelCommand, value)) {
                return;
            }

            cancelCommand = value;
            NotifyPropertyChanged();
        }
    }

    #endregion
}
