/*
 * Popup page whose markup binds to the view model passed to its constructor.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;
using Mopups.Pages;
using Mopups.Services;

namespace MellaLio.Mobile;

public partial class ConfirmHallPassAddPage : PopupPage
{
	public ConfirmHallPassAddPage(ConfirmHallPassAddPageModel vm)
	{
		InitializeComponent();
		// Assigned after the markup is loaded, so its bindings read from this view model.
		this.BindingContext = vm;
	}
}
