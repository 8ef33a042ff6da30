/*
 * A popup page model that shows one reward redemption and offers two commands. CancelCommand pops
 * the popup and hands the current Redemption to that pop call, while CloseCommand pops it with no
 * data. Init supplies the redemption, and a null argument closes the popup at once.
 */
using MellaLio.Mobile;
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;
using System;
using System.Windows.Input;

namespace MellaLio.Mobile
{
    public class CancelRewardRedemptionPageModel : BasePageModel
    {
        private PersonRewardRedemptionView redemption;
        private ICommand cancelCommand;
        private ICommand closeCommand;

        public CancelRewardRedemptionPageModel()
        {
            CancelCommand = new Command(async () =>
            {
                // Redemption is included here, unlike in the Close path.
                await CoreMethods.PopPopupPageModel(this, Redemption, true);
            });

            CloseCommand = new Command(async () =>
            {
                await CoreMethods.PopPopupPageModel(true);
            });
        }

        public PersonRewardRedemptionView Redemption
        {
            get { return redemption; }
            set
            {
                // Each setter returns early on an equal value, so no change notification is
                // raised.
                if (Equals(redemption, value))
                    return;

                redemption = value;
                NotifyPropertyChanged(nameof(Redemption));
            }
        }

        public override async void Init(object initData)
        {
            base.Init(initData);

            // Without data there is nothing to show, so the popup dismisses itself.
            if (initData == null)
            {
                await CoreMethods.PopPopupPageModel(true);
            }
            else
            {
                // A non-null argument of any other type makes this cast throw
                // InvalidCastException.
                Redemption = (PersonRewardRedemptionView)initData;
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
                NotifyPropertyChanged(nameof(CancelCommand));
            }
        }

        public ICommand CloseCommand
        {
            get { return closeCommand; }
            set
            {
                if (Equals(closeCommand, value))
                    return;

                closeCommand = value;
                NotifyPropertyChanged(nameof(CloseCommand));
            }
        }
    }
}
