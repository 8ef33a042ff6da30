/*
 * Backs a page that shows a school discount passed in through Init, the person's ID number taken
 * from the local person record, and a clock. The constructor starts a dispatcher timer that
 * updates CurrentDateTime every second.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using System.Windows.Input;

namespace MellaLio.Mobile
{
	public class SchoolDiscountPageModel : BasePageModel
	{
		private readonly IPersonService _personService;

		public SchoolDiscountPageModel(IPersonService personService)
		{
			_personService = personService;

			CurrentDateTime = DateTime.Now;

			// Returning true keeps the timer repeating. The callback runs on the dispatcher, so
			// the bound clock updates on the UI side.
			Application.Current.Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () =>
			{
				CurrentDateTime = DateTime.Now;
				return true;
			});

			BackCommand = new Command(() => CoreMethods.PopPageModel(false, true));
		}

		public DateTime CurrentDateTime
		{
			get => _currentDateTime;
			set
			{
				if (DateTime.Equals(_currentDateTime, value))
				{
					return;
				}
				_currentDateTime = value;
				NotifyPropertyChanged();
			}
		}

		public string IdNumberDisplay
		{
			get => _idNumberDisplay;
			set
			{
				if (string.Equals(_idNumberDisplay, value, StringComparison.Ordinal))
				{
					return;
				}
				_idNumberDisplay = value;
				NotifyPropertyChanged();
			}
		}

		public SchoolDiscountView Discount
		{
			get => _discount;
			set
			{
				if (Equals(_discount, value))
				{
					return;
				}
				_discount = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Without init data, an empty SchoolDiscountView is used, so Discount is never null for
		/// bindings.
		/// </summary>
		public override void Init(object initData)
		{
			if (initData != null)
			{
				Discount = (SchoolDiscountView)initData;
			}
			else
			{
				Discount = new SchoolDiscountView();
			}
		}

		public override async void ViewIsAppearing()
		{
			await InitializePage();
			base.ViewIsAppearing();
		}

		/// <summary>
		/// A null Number shows as an empty string. If no person is found, IdNumberDisplay keeps its
		/// earlier value.
		/// </summary>
		private async Task InitializePage()
		{
			var person = await _personService.GetLocalPersonView(Settings.SchoolCode);
            if (person.IsNotNull())
            {
                IdNumberDisplay = person.Number ?? "";
            }
		}

		public ICommand BackCommand
		{
			get => _backCommand;
			set
			{
				if (Equals(_backCommand, value))
				{
					return;
				}
				_backCommand = value;
				NotifyPropertyChanged();
			}
		}

		private DateTime _currentDateTime;
		private string _idNumberDisplay;
		private SchoolDiscountView _discount;
		private ICommand _backCommand;
	}
}
