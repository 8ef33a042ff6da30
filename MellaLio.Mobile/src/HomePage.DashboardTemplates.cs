/*
 * Supplies binding and item-template factories for the home dashboard; the template builds one
 * navigation card per item, with a fixed height on phones and tablets.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile;

[XamlFilePath("Pages\\Home\\HomePage.xaml")]
public partial class HomePage : BasePage
{
	#region Sub-Methods 

	/*Bindings used by the dashboard item views*/
	private static Binding CreateDashboardIconBinding() => new Binding(nameof(DashboardItem.Icon));

	private static Binding CreateDashboardNameBinding() => new Binding(nameof(DashboardItem.Name));

	/*Initialize the DataTemplate*/
	private static DataTemplate CreateNavigationCardsItemTemplate()
	{
		// The factory lambda runs each time the list creates an item, so every item gets its own
		// new card.
		return new DataTemplate(() =>
		{
			var card = new NavigationCardsListItemTemplate();

			// Any other idiom, such as desktop, leaves HeightRequest at its default.
			if (DeviceInfo.Idiom == DeviceIdiom.Phone)
				card.HeightRequest = 100;
			else if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
				card.HeightRequest = 120;

			return card;
		});
	}
    #endregion
}
