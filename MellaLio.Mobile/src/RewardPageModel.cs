/*
 * Backs the detail page for one reward. Init takes the PersonRewardEligibilityView selected on the
 * rewards list and shows details and, when CanRedeem is set, the redeem button. The redeem command
 * opens a confirmation popup and passes it this page and the reward. The popup's result returns
 * through ReverseInit: an Alert is shown as an error, and an eligibility view starts the
 * redemption. On success, the points throttle is moved back and the page pops with true, which
 * makes MyRewardsPageModel force a refresh.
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
    public class RewardPageModel : BasePageModel
    {
        #region Services
        private readonly IPersonService _personService;
        #endregion

        #region Fields
        private PersonRewardEligibilityView _rewardItem;
        private bool _showDetails;
        private bool _showRedeemButton;
        private ICommand _linkCommand;
        private ICommand _redeemCommand;
        #endregion

        #region Constructors
        public RewardPageModel(IPersonService personService)
        {
            _personService = personService;

            LinkCommand = new Command(
                async () =>
                {
                    // A null, relative or malformed RewardLink is not opened.
                    if (!Uri.TryCreate(RewardItem.RewardLink, UriKind.Absolute, out var uri))
                    {
                        return;
                    }

                    await Browser.OpenAsync(uri);
                });

            RedeemCommand = new Command(
                async () =>
                {
                    // Passes this page as the popup's parent so that the confirmation's result
                    // reaches ReverseInit.
                    await CoreMethods.PushPopupPageModel<RewardRedemptionPageModel>(this, RewardItem);
                });
        }
        #endregion

        #region Properties
        public PersonRewardEligibilityView RewardItem
        {
            get => _rewardItem;
            set
            {
                if (Equals(_rewardItem, value))
                {
                    return;
                }

                _rewardItem = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowDetails
        {
            get => _showDetails;
            set
            {
                if (_showDetails == value)
                {
                    return;
                }

                _showDetails = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowRedeemButton
        {
            get => _showRedeemButton;
            set
            {
                if (_showRedeemButton == value)
                {
                    return;
                }

                _showRedeemButton = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Public Methods
        public override void Init(object initData)
        {
            if (initData != null)
            {
                // Navigation data must be a PersonRewardEligibilityView or the cast throws; with
                // null data, details and the redeem button both stay hidden.
                RewardItem = (PersonRewardEligibilityView)initData;
                ShowDetails = true;
                ShowRedeemButton = RewardItem.CanRedeem;
            }
            else
            {
                RewardItem = new PersonRewardEligibilityView();
            }
        }

        public override async void ReverseInit(object data)
        {
            if (data is Alert alert)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(alert);
            }

            else if (data is PersonRewardEligibilityView r)
            {
                await RedeemReward();
            }
        }
        #endregion

        #region Commands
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

        public ICommand RedeemCommand
        {
            get => _redeemCommand;
            protected set
            {
                if (Equals(_redeemCommand, value))
                {
                    return;
                }

                _redeemCommand = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Offline attempts show the no-Internet alert and send nothing. Only a Success response is
        /// treated as redeemed; any other response keeps the page open and passes result.Item to
        /// ErrorMessages.NotRedeemed for the alert.
        /// </summary>
        private async Task RedeemReward()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                return;
            }

            CurrentPage.IsBusy = true;

            var result = await _personService.RedeemReward(RewardItem);

            CurrentPage.IsBusy = false;

            if (result.Response == RemoteDataResultTypes.Success)
            {
                // Moving the last check back 10 minutes makes the next non-forced points update in
                // MyRewardsPageModel fetch again instead of being throttled.
                Settings.LastPointsCheck = Settings.LastPointsCheck.AddMinutes(-10);

                // The true result reaches MyRewardsPageModel.ReverseInit, which runs its refresh
                // command.
                CoreMethods.PopPageModel(data: true);
            }
            else
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotRedeemed(result.Item));
            }
        }
        #endregion
    }
}
