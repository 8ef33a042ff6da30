/*
 * Backs a modal badge page: the badge arrives through Init, while the school configuration and the
 * local person record are fetched each time the page appears and again whenever RefreshCommand
 * runs. Setting Configuration or Person also raises a change notice for
 * GradeLevelSchoolYearDisplay, so the combined grade and school year text is re-read once both
 * values are present. Back and close pop the page with the same call.
 */
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
    /// <summary>
    /// Modal page model that displays the user's badge.
    /// </summary>
    public class BadgePageModel : BasePageModel
	{
		#region Declaration 

		/// <summary>
		/// Source of the app configuration for the stored school code; it is read only in
		/// InitializePage.
		/// </summary>
		private readonly ISchoolService _schoolService;
		private readonly IPersonService _personService;

		#endregion Declaration

		#region Bindable Properties


		AppConfigurationView _configuration;
		public AppConfigurationView Configuration
        {
            get { return _configuration; }
            set
            {
				// Equals skips the notices when the same instance, or a value its Equals override
				// treats as equal, is assigned again.
				if (Equals(_configuration, value))
					return;

				_configuration = value;
                // GradeLevelSchoolYearDisplay is computed from this value, so its binding must be
                // told to re-read before the property itself is announced.
                NotifyPropertyChanged(nameof(GradeLevelSchoolYearDisplay));
                NotifyPropertyChanged();
            }
        }

        PersonView _person;
        public PersonView Person
        {
            get { return _person; }
            set
            {
                if (Equals(_person, value))
                    return;

                _person = value;
                NotifyPropertyChanged(nameof(GradeLevelSchoolYearDisplay));
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Set only through Init; no derived text depends on it, so only its own change notice is
        /// raised.
        /// </summary>
        PersonBadgeView _badge;
        public PersonBadgeView Badge
        {
            get { return _badge; }
            set
            {
				if (Equals(_badge, value))
					return;

				_badge = value;
                NotifyPropertyChanged();
            }
        }


        ICommand refreshCommand;
        public ICommand RefreshCommand
        {
            get { return refreshCommand; }
            protected set
            {
                if (Equals(refreshCommand, value))
                    return;

                refreshCommand = value;
                NotifyPropertyChanged();
            }
        }

        ICommand backCommand;
        public ICommand BackCommand
        {
            get { return backCommand; }
            protected set
            {
				if (Equals(backCommand, value))
					return;

				backCommand = value;
                NotifyPropertyChanged();
            }
        }

        ICommand closeCommand;
        public ICommand CloseCommand
        {
            get { return closeCommand; }
            protected set
            {
				if (Equals(closeCommand, value))
					return;

				closeCommand = value;
                NotifyPropertyChanged();
            }
        }

		#endregion Bindable Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="BadgePageModel"/>
		/// </summary>
		public BadgePageModel(
            ISchoolService schoolService,
            IPersonService personService)
        {
			_schoolService = schoolService;
            _personService = personService;

			RefreshCommand = new Command(async () =>
			{
				// The using block disposes the loading dialog after both the delay and the reload
				// finish, or when InitializePage throws.
				using (UserDialogs.Instance.Loading(""))
				{
					// Give time for an overbearing loader.
					await Task.Delay(500);
					await InitializePage();
				}
			});

			BackCommand = new Command(() =>
			{
                // Back and Close run the same pop call with the same arguments, so they differ
                // only in which control binds to them.
                CoreMethods.PopPageModel(false, true);
			});

			CloseCommand = new Command(() =>
			{
				CoreMethods.PopPageModel(false, true);
			});
        }

		#endregion Constructors

		#region String Properties

        /// <summary>
        /// Example: a GradeLevelDisplay of "Grade 10" and a SchoolYearName of "Term A" give "Grade
        /// 10 (Term A)"; while either object is still null the text is empty instead of throwing.
        /// </summary>
        public string GradeLevelSchoolYearDisplay
        {
            get
            {
                if (Configuration.IsNotNull() && Person.IsNotNull())
                    return $"{Person.GradeLevelDisplay} ({Configuration.SchoolYearName})";
                else
                    return string.Empty;
            }
        }

        #endregion String Properties

		#region Page Methods

        /// <summary>
        /// Set initial data required by  each item.
        /// </summary>
        public override void Init(object initData)
        {
            // A non-null initData must be a PersonBadgeView or the cast throws; null yields an
            // empty badge, so bindings never see a null Badge.
            if (initData != null)
            {
                Badge = (PersonBadgeView)initData;
            }
            else
            {
                Badge = new PersonBadgeView();
            }
        }


        /// <summary>
        /// Called when the page appears.
        /// </summary>
        public override async void ViewIsAppearing()
        {
            // The base call runs first, then the data is reloaded on every appearance, not only
            // the first.
            base.ViewIsAppearing();
            await InitializePage();
        }

        #endregion Page Methods

        #region Methods

        /// <summary>
        /// Get the school configuration and person data.
        /// </summary>
        async Task InitializePage()
        {
            // Both lookups use the stored school code and run in sequence, so Person is fetched
            // only after Configuration completes; each assignment raises its own change notices.
            Configuration = await _schoolService.GetAppConfigurationView(Settings.SchoolCode);
			Person = await _personService.GetLocalPersonView(Settings.SchoolCode);
        }

        #endregion Methods
	}
}
