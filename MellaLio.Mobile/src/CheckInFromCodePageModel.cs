/*
 * Backs a popup that shows one available event and closes with a result: the event on check-in, or
 * null on cancel. Init must receive the event; without it the popup closes at once with null.
 * Setters notify only when the value changes.
 */
using System;
using System.Windows.Input;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
	public class CheckInFromCodePageModel : BasePageModel
	{
		public CheckInFromCodePageModel()
		{
			CheckInCommand = new Command(async () =>
			{
				// Hands the current CheckInItem back as the popup's result.
				await CoreMethods.PopPopupPageModel(this, CheckInItem, true);
			});

			CancelCommand = new Command(async () =>
			{
				// Null result, the same one Init returns when it gets no data.
				await CoreMethods.PopPopupPageModel(this, null, true);
			});
		}

		AvailableEvent checkInItem;
		public AvailableEvent CheckInItem
		{
			get => checkInItem;
			set
			{
				if (Equals(checkInItem, value))
					return;

				checkInItem = value;
				NotifyPropertyChanged();
			}
		}

		public override async void Init(object initData)
		{
			base.Init(initData);

			if(initData != null)
			{
				// Direct cast, so init data of any other type throws InvalidCastException.
				CheckInItem = (AvailableEvent)initData;
			}
			else
            {
				await CoreMethods.PopPopupPageModel(this, null, true);
			}
		}

		ICommand checkInCommand;
		public ICommand CheckInCommand
		{
			get => checkInCommand;
			set
			{
				if (Equals(checkInCommand, value))
					return;

				checkInCommand = value;
				NotifyPropertyChanged();
			}
		}

		ICommand cancelCommand;
		public ICommand CancelCommand
		{
			get => cancelCommand;
			set
			{
				if (Equals(cancelCommand, value))
					return;

				cancelCommand = value;
				NotifyPropertyChanged();
			}
		}
	}
}
