/*
 * Lets the page be created without arguments, initializing its components during construction.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace MellaLio.Mobile;

public partial class InterventionSignUpPage : BasePage
{
	public InterventionSignUpPage()
	{
		InitializeComponent();
    }
}
