using MellaLio.Mobile.Models;
using Mopups.Pages;

namespace MellaLio.Mobile;

/// <summary>
/// A page that confirmes that a user wants to close the hall pass.
/// </summary>
public partial class ConfirmHallPassClosePage : PopupPage
{
    /// <summary>
    /// Constructs the page.
    /// </summary>
    public ConfirmHallPassClosePage(ConfirmHallPassClosePageModel vm)
    {
        // Initializes teh page.
        InitializeComponent();

        // Sets the view modle.
        BindingContext = vm;
    }
}
