/*
 * Shows the school's emergency information, loading it from the school service each time the page
 * appears and closing the page itself when the service returns nothing.
 */
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
    /// <summary>
    /// Modal page model that displays the school's emergency information.
    /// </summary>
    public class EmergencyPageModel : BasePageModel
    {
		#region Declaration

		/// <summary>
		/// The only source of the emergency data shown on this page.
		/// </summary>
		private readonly ISchoolService _schoolService;

		#endregion Declaration

		#region Bindable Properties

		EmergencyView _emergency;
        public EmergencyView Emergency
        {
            get { return _emergency; }
            set
            {
                if (Equals(_emergency, value))
                    return;

                _emergency = value;
                NotifyPropertyChanged();
            }
        }

        ICommand _checkInCommand;
        public ICommand CheckInCommand
        {
            get { return _checkInCommand; }
            protected set
            {
                if (Equals(_checkInCommand, value))
                    return;

                _checkInCommand = value;
                NotifyPropertyChanged();
            }
        }



		#endregion Bindable Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of type <see cref="EmergencyPageModel"/>.
		/// </summary>
		public EmergencyPageModel(
            ISchoolService schoolService)
        {
			_schoolService = schoolService;
		}

		#endregion Constructors

		#region Page Methods

		/// <summary>
		/// Called when the page appears.
		/// </summary>
		public override async void ViewIsAppearing()
        {
            base.ViewIsAppearing();
			// Loaded after the base appearing logic, on every appearance rather than just the
			// first.
			await InitializePage();
        }

        #endregion Page Methods

        #region Methods

        /// <summary>
        /// Get the school's emergency information.
        /// </summary>
        async Task InitializePage()
        {
            var emergency = await _schoolService.GetEmergencyView();
            // A null result leaves nothing to show, so the modal is popped at once and Emergency
            // keeps whatever value it held before.
            if (emergency.IsNull())
            {
                CoreMethods.PopPageModel(false, true);
                return;
            }

            // Assigned only after the null check, so bindings never receive a null from this load.
            Emergency = emergency;
        }

        #endregion Methods

    }
}
