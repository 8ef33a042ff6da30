/*
 * Backs the detail page for one redemption. Init takes the redemption passed in at navigation, and
 * each appearance turns on either the received indicator or the redemption instructions, plus the
 * cancel button when the item allows cancelling. The cancel command opens a confirmation popup and
 * passes it this page and the item. The popup's result comes back through ReverseInit: an Alert is
 * shown as an error, and a redemption view starts the cancellation request. After a successful
 * cancel, the points throttle is moved back and the page pops with true so the page beneath can
 * refresh.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile
{
    public class RedemptionPageModel : BasePageModel
    {
        #region Services
        private readonly IPersonService _personService;
        #endregion

        #region Fields
        private PersonRewardRedemptionView _redemptionItem;
        private bool _showReceivedIndicator;
        private bool _showRedemptionInstructions;
        private bool _showCancelButton;
        private ICommand _linkCommand;
        private ICommand _cancelCommand;
        #endregion

        #region Constructors
        public RedemptionPageModel(IPersonService personService)
        {
            _personService = personService;

            LinkCommand = new Command(
                async () =>
                {
                    // A null, relative or malformed RewardLink is not opened.
                    if (!Uri.TryCreate(RedemptionItem.RewardLink, UriKind.Absolute, out var uri))
                    {
                        return;
                    }

                    await Browser.OpenAsync(uri);
                });

            CancelCommand = new Command(
            async () =>
            {
                // Passes this page as the popup's parent so that the popup's result reaches
                // ReverseInit.
                await CoreMethods.PushPopupPageModel<CancelRewardRedemptionPageModel>(this, RedemptionItem);
            });
        }
        #endregion

        #region Properties
        public PersonRewardRedemptionView RedemptionItem
        {
            get => _redemptionItem;
            set
            {
                if (Equals(_redemptionItem, value))
                {
                    return;
                }

                _redemptionItem = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Public Methods
        public override void Init(object initData)
        {
            if (initData != null)
            {
                // Navigation data must be a PersonRewardRedemptionView; any other non-null type
                // throws InvalidCastException here.
                RedemptionItem = (PersonRewardRedemptionView)initData;
            }
            else
            {
                RedemptionItem = new PersonRewardRedemptionView();
            }
        }

        public override async void ReverseInit(object data)
        {
            // An Alert result from the popup is shown as an error; a redemption view result means
            // the user confirmed cancelling.
            if (data is Alert alert)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(alert);
            }

            else if (data is PersonRewardRedemptionView r)
            {
                await CancelRedemption();
            }
        }

        public override void ViewIsAppearing()
        {
            base.ViewIsAppearing();

            // These flags are only ever set true here, so they accumulate across appearances;
            // Received and instructions are exclusive on each appearance.
            if (RedemptionItem.Received)
            {
                ShowReceivedIndicator = true;
            }
            else
            {
                ShowRedemptionInstructions = true;
            }

            if (RedemptionItem.CanCancel)
            {
                ShowCancelButton = true;
            }
        }
        #endregion

        #region Commands
        public bool ShowReceivedIndicator
        {
            get => _showReceivedIndicator;
            set
            {
                if (_showReceivedIndicator == value)
                {
                    return;
                }

                _showReceivedIndicator = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowRedemptionInstructions
        {
            get => _showRedemptionInstructions;
            set
            {
                if (_showRedemptionInstructions == value)
                {
                    return;
                }

                _showRedemptionInstructions = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowCancelButton
        {
            get => _showCancelButton;
            set
            {
                if (_showCancelButton == value)
                {
                    return;
                }

                _showCancelButton = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand LinkCommand
        {
            get => _linkCommand;
            protected set
            {
                if (Equals(_linkCommand, value))
                {
                    return;
                }

                _linkCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand CancelCommand
        {
            get => _cancelCommand;
            protected set
            {
                if (Equals(_cancelCommand, value))
                {
                    return;
                }

                _cancelCommand = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Checks connectivity first and then sends the cancellation for RedemptionItem. Only a
        /// Success result counts as cancelled; any other result shows the not-cancelled alert and
        /// the page stays open.
        /// </summary>
        private async Task CancelRedemption()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                return;
            }

            CurrentPage.IsBusy = true;

            var result = await _personService.CancelRewardRedemption(RedemptionItem);

            CurrentPage.IsBusy = false;

            if (result == RemoteDataResultTypes.Success)
            {
                // Moving the last check back 10 minutes lets the next points update pass the
                // 10-minute throttle in MyRewardsPageModel, since cancelling changes the balance.
                Settings.LastPointsCheck = Settings.LastPointsCheck.AddMinutes(-10);

                CoreMethods.PopPageModel(data: true);
            }
            else
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.RedemptionNotCancelled());
            }
        }
        #endregion
    }
}
