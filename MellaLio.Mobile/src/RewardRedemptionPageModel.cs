/*
 * Backs a popup that shows one reward eligibility item and closes either with that item (redeem)
 * or without it (cancel). The item arrives through Init, and if none is given the popup closes at
 * once.
 */
using MellaLio.Mobile.Models;
using System.Windows.Input;

namespace MellaLio.Mobile;

public class RewardRedemptionPageModel : BasePageModel
{
    private PersonRewardEligibilityView rewardItem;
    private ICommand redeemCommand;
    private ICommand cancelCommand;

    public RewardRedemptionPageModel()
    {
        // Reads RewardItem when the command runs, so it passes along whatever Init assigned.
        RedeemCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(this, RewardItem, true);
        });

        CancelCommand = new Command(async () =>
        {
            // Closes without handing back any item.
            await CoreMethods.PopPopupPageModel(true);
        });
    }

    public PersonRewardEligibilityView RewardItem
    {
        get { return rewardItem; }
        set
        {
            // Unchanged values raise no change notification, so bindings refresh only on a real
            // change.
            if (Equals(rewardItem, value))
                return;
            rewardItem = value;
            NotifyPropertyChanged();
        }
    }

    public override async void Init(object initData)
    {
        base.Init(initData);

        if (initData != null)
        {
            // Any non-null value of another type makes this cast throw InvalidCastException.
            RewardItem = (PersonRewardEligibilityView)initData;
        }
        else
        {
            // Without data there is nothing to redeem, so the popup dismisses itself immediately.
            await CoreMethods.PopPopupPageModel(true);
        }
    }

    public ICommand RedeemCommand
    {
        get { return redeemCommand; }
        set
        {
            if (Equals(redeemCommand, value))
                return;
            redeemCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand CancelCommand
    {
        get { return cancelCommand; }
        set
        {
            if (Equals(cancelCommand, value))
                return;
            cancelCommand = value;
            NotifyPropertyChanged();
        }
    }
}
