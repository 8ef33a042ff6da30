/*
 * Builds the page's controls, then binds them to the supplied check-in history page model.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class CheckInHistoryPage : BasePage
{
    public CheckInHistoryPage(CheckInHistoryPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
