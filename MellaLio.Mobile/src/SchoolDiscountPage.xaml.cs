/*
 * Builds the page from its XAML and binds it to the supplied model.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class SchoolDiscountPage : BasePage
{
	public SchoolDiscountPage(SchoolDiscountPageModel vm)
	{
		InitializeComponent();
		// Bindings declared in the XAML read their values from this model.
		BindingContext = vm;
	}
}
