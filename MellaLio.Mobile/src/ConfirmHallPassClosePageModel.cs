/*
 * Backs a confirmation popup for closing a hall pass. Init stores the passed hall pass, and both
 * commands dismiss the popup; the caller tells them apart by the result: the stored hall pass for
 * Close, null for Cancel. Each property raises a change notification only when its value changes.
 */
namespace MellaLio.Mobile
{
    public class ConfirmHallPassClosePageModel : MellaLio.Mobile.BasePageModel   
    {
        private MellaLio.Mobile.Models.PersonHallPassView existingHallPass;		private global::System.Windows.Input.ICommand closeCommand;		private global::System.Windows.Input.ICommand cancelCommand;        

        public ConfirmHallPassClosePageModel()
        {
            CloseCommand = new global::Microsoft.Maui.Controls.Command(async () =>
            {
                // Passes the hall pass back as the popup result, so a non-null result means the
                // close was confirmed.
                await this.CoreMethods.PopPopupPageModel(this, ExistingHallPass, true);
            });
            CancelCommand = new global::Microsoft.Maui.Controls.Command(async () =>
            {
                await this.CoreMethods.PopPopupPageModel(this, null, true);
            });
        }

        public MellaLio.Mobile.Models.PersonHallPassView ExistingHallPass
        {
            get => existingHallPass;
            set
            {
                // Setting the same value again raises no notification.
                if (object.Equals(existingHallPass, value))
                    return;
                     existingHallPass = value;
                NotifyPropertyChanged(nameof(ExistingHallPass));
            }
        }
		
		public override async void Init(object initData)
		{
			base.Init(initData);
			if (initData != null)
			{
				// The cast throws InvalidCastException if initData is any other type.
				ExistingHallPass = (MellaLio.Mobile.Models.PersonHallPassView)initData;
			}
			else
			{
				// With no hall pass to confirm, the popup is dismissed at once without a result.
				await this.CoreMethods.PopPopupPageModel(true);
			}
		}   
        
        public global::System.Windows.Input.ICommand CloseCommand
        {
            get => closeCommand;
            set
            {
                if (object.Equals(closeCommand, value))
                    return;
                     closeCommand = value;
                NotifyPropertyChanged(nameof(CloseCommand));
            }
        }
        public global::System.Windows.Input.ICommand CancelCommand
        {
            get => cancelCommand;
            set
            {
                if (object.Equals(cancelCommand, value))
                    return;
                     cancelCommand = value;
                NotifyPropertyChanged(nameof(CancelCommand));
            }
        }    }
}
