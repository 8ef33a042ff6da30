using MellaLio.Mobile.Controls;
using MellaLio.Mobile.Controls.Popups;
using MellaLio.Mobile.Pages.Onboarding;
using MellaLio.Mobile.ViewModels;

namespace MellaLio.Mobile
{
    public partial class InterventionSignUpPage : BasePage
	{
		/// <summary>
		/// The view model comes in through the constructor, so the page never creates its own.
		/// </summary>
		public InterventionSignUpPage(InterventionSignUpPageModel vm)
		{
			InitializeComponent();
			// Set after InitializeComponent so the XAML bindings resolve against this view model.
			BindingContext = vm;
		}
	}
}
