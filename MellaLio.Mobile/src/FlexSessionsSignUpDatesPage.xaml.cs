/*
 * Builds the page's XAML-defined controls, then binds them to the page model passed to the
 * constructor.
 */
using MellaLio.Mobile.Helpers;
using Microsoft.Maui.Controls.Shapes;

namespace MellaLio.Mobile;

public partial class FlexSessionsSignUpDatesPage : BasePage
{
    public FlexSessionsSignUpDatesPage(FlexSessionsSignUpDatesPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
    }
}
