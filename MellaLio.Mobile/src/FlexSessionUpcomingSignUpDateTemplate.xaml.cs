using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

/// <summary>
/// A card that displays an upcoming sign up date for a flex session.
/// </summary>
public partial class FlexSessionUpcomingSignUpDateTemplate : ContentView
{
    #region Constructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    public FlexSessionUpcomingSignUpDateTemplate()
	{
		// Builds the XAML tree; bindings expect a FlexSessionSignUpDateView as BindingContext, per
		// x:DataType.
		InitializeComponent();
	}

	#endregion // Constructor
}
